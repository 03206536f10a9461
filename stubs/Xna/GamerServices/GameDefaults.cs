// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.GameDefaults, which MonoGame lacks.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GameDefaults
    {
        public bool InvertYAxis { get; }
    }
}
