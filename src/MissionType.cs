/*
 * Lists the kinds of mission the game can run.
 */
namespace Aoob2
{
    enum MissionType
    {
        Default,
        Chopper,
        Hospital,
    }
}
