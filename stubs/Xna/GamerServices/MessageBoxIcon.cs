// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.MessageBoxIcon, which MonoGame lacks.
namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Only None is defined here; XNA also has Error, Warning and Alert.
    /// </summary>
    public enum MessageBoxIcon
    {
        None = 0,
    }
}
