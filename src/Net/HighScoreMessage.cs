/*
 * Carries a whole high-score table between gamers by delegating serialization to the high-score
 * manager's own Save and Load. A sender stores the manager on a pooled instance and calls DoSend.
 * The receiver rebuilds a fresh manager from the stream. Unlike the other messages here, it
 * derives from Message rather than ALW2Message.
 */
using System.IO;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Graphics.PackedVector;

using DRARAVAN;
using DRARAVAN.Net;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class HighScoreMessage : Message
    {
        public ALW2HighScoresManager HighScores = new ALW2HighScoresManager();

        private HighScoreMessage() { }

        /// <summary>
        /// This overload passes an explicit recipient to DoSend. The overload below passes only the
        /// sender.
        /// </summary>
        public static void Send(LocalNetworkGamer from, NetworkGamer to, ALW2HighScoresManager highScores)
        {
            HighScoreMessage _this = GetSendInstance<HighScoreMessage>();

            // Only the manager is stored here. Its contents are written later, when the base class
            // calls SendData.
            _this.HighScores = highScores;
            _this.DoSend(from, to);
        }

        public static void Send(LocalNetworkGamer from, ALW2HighScoresManager highScores)
        {
            HighScoreMessage _this = GetSendInstance<HighScoreMessage>();

            _this.HighScores = highScores;
            _this.DoSend(from);
        }

        protected override SendDataOptions SendDataOptions
        {
            get { return SendDataOptions.InOrder | SendDataOptions.Reliable; }
        }

        protected override void RecieveData(BinaryReader reader)
        {
            // A new manager is created before loading, so the previous contents of this instance
            // never mix with the incoming table. Load must consume exactly the bytes that Save
            // produced.
            this.HighScores = new ALW2HighScoresManager();
            this.HighScores.Load(reader);
        }

        protected override void SendData(BinaryWriter writer)
        {
            this.HighScores.Save(writer);
        }
    }
}
