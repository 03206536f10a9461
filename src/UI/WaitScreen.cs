using System;
using System.Threading;
using DRARAVAN.Drawing.UI;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class WaitScreen : DRARAVAN.Drawing.UI.Screen
    {
        public WaitScreen(string message) : base(true, false) { throw new NotImplementedException(); }
        public static void DoWait(ScreenGroup group, string message, ThreadStart longOperation, ThreadStart onComplete) { throw new NotImplementedException(); }
    }
}
