/*
 * Lists the wall styles a wall can use, from none to three.
 */
namespace Aoob2
{
    public enum WallStyle
    {
        None,
        One,
        Two,
        Three,
    }
}
