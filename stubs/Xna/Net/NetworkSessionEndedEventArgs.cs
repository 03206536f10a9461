// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.NetworkSessionEndedEventArgs, which MonoGame lacks.
namespace Microsoft.Xna.Framework.Net
{
    public class NetworkSessionEndedEventArgs : System.EventArgs
    {
        public NetworkSessionEndReason EndReason { get; }
    }
}
