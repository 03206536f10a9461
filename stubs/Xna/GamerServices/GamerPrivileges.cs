// Stand-in for XNA 4.0's Microsoft.Xna.Framework.GamerServices.GamerPrivileges, which MonoGame lacks.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerPrivileges
    {
        public GamerPrivilegeSetting AllowCommunication { get { return GamerPrivilegeSetting.Everyone; } }
        public bool AllowOnlineSessions { get { return true; } }
    }
}
