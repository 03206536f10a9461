// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.NetworkGamer, which MonoGame lacks.
namespace Microsoft.Xna.Framework.Net
{
    public class NetworkGamer : Microsoft.Xna.Framework.GamerServices.Gamer
    {
        public bool IsLocal { get; }
        public bool IsHost { get; }
        public byte Id { get; }
        public bool IsTalking { get; }
        public bool HasLeftSession { get; }
    }
}
