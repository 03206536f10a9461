/*
 * Extends the shared network message base with a MessageType that each ALW2 message must report,
 * chosen from the four categories of MessageTypes.
 */
using Microsoft.Xna.Framework.Net;
using DRARAVAN.Drawing.Particles;
using Microsoft.Xna.Framework;
using DRARAVAN.AvatarLaserWars2.Net;
using Microsoft.Xna.Framework.GamerServices;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public abstract class ALW2Message : DRARAVAN.Net.Message
    {
        public enum MessageTypes
        {
            System,
            Broadcast,
            PlayerUpdate,
            KillstreakMessage
        }

        public abstract MessageTypes MessageType
        {
            get;
        }
    }
}
