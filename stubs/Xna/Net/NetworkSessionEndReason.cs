// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Net.NetworkSessionEndReason, which MonoGame lacks.
namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionEndReason
    {
        ClientSignedOut,
        HostEndedSession,
        RemovedByHost,
        Disconnected,
    }
}
