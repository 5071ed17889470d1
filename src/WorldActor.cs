namespace Aoob2
{
    /**
     * This actor represents the World as a whole.
     **/
    class WorldActor : Actor
    {
        public WorldActor(World world)
            : base(world)
        {
            // The world as a whole has no radius, and its mass is fixed at 100.
            radius = 0f;
            mass = 100f;
        }
    }
}
