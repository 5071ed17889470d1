// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Storage (save-game storage, which MonoGame 3.8
// does not have). The game only imports the namespace and uses none of its members.
namespace Microsoft.Xna.Framework.Storage
{
}
