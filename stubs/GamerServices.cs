// Stand-in for Microsoft.Xna.Framework.GamerServices, the phone's Xbox LIVE services, which MonoGame
// lacks: LoadScreenManager imports the namespace and calls nothing from it.
namespace Microsoft.Xna.Framework.GamerServices { }
