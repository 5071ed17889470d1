/*
 * Global match settings, kept as mutable statics that any code can read or change without an
 * instance.
 */
using JigLibX.Collision;

namespace Aoob2
{
    public static class WorldRules
    {
        public static int ScoreLimit = 10;
        public static WallStyle WallStyle = WallStyle.Three;
        public static bool Music = true;
        public static bool NeonEffect = true;
    }
}
