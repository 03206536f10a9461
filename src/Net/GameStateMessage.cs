/*
 * Keeps the match phase and its remaining time in step between machines. Send captures the current
 * game state together with either the round clock or the summary screen countdown. The payload is
 * written as an int state followed by a double of seconds. On the receiving side,
 * ApplyStateChanges brings the HUD and timers into line with that state. The message is sent
 * reliable and in order, and Echo is false.
 */
using System;
using System.Linq;
using DRARAVAN.Net;
using Microsoft.Xna.Framework.Net;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DRARAVAN.Drawing.UI;
using DRARAVAN.AvatarLaserWars2.Achievements;
using DRARAVAN.Timers;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class GameStateMessage : Message
    {
        GameState StateID;
        TimeSpan _timeLeft;

        protected override SendDataOptions SendDataOptions
        {
            get
            {
                return SendDataOptions.ReliableInOrder | SendDataOptions.InOrder;
            }
        }


        private GameStateMessage()
        {
        }

        public override bool Echo
        {
            get
            {
                return false;
            }
        }

        public static void Send(LocalNetworkGamer from)
        {
            GameStateMessage message = Message.GetSendInstance<GameStateMessage>();
            message.StateID = AvatarLaserWars2Game.Instance.CurrentGameState;
            // Only Playing and ReadyToRespawn send the round clock. Every other state sends the
            // summary screen's time left, which the receiver uses for its review timer.
            if (AvatarLaserWars2Game.Instance.CurrentGameState == GameState.Playing ||
                AvatarLaserWars2Game.Instance.CurrentGameState == GameState.ReadyToRespawn)
            {
                message._timeLeft = AvatarLaserWars2Game.Instance.GameTimeLeft;
            }
            else
            {
                message._timeLeft = AvatarLaserWars2Game.Instance.GameScreen.SummaryScreen.TimeLeft;
            }


            message.DoSend(from);
        }

        public void ApplyStateChanges(AvatarLaserWars2Game game)
        {
            // The round is ended locally only when the receiver is not already in Review. Repeated
            // Review messages therefore just restart the summary timer with the new time.
            if (this.StateID == GameState.Review)
            {
                if (game.CurrentGameState != GameState.Review)
                {
                    game.GameScreen.HUD.EndRound();
                }
                game.GameScreen.SummaryScreen.Timer = new OneShotTimer(this._timeLeft);
            }
            else
            {
                // A started game that is not yet Playing starts the round and respawns the player.
                // A game that has not started starts the HUD round if a game screen exists, then
                // waits in ReadyToRespawn. In both cases the round clock is reset to the sent
                // time.
                if (game.GameStarted)
                {
                    if (game.CurrentGameState != GameState.Playing)
                    {
                        game.GameScreen.HUD.StartRound();
                        game.GameScreen.HUD.RespawnPlayer();
                    }
                }
                else
                {
                    if (game.GameScreen != null)
                    {
                        game.GameScreen.HUD.StartRound();
                    }
                    game.CurrentGameState = GameState.ReadyToRespawn;
                }

                game.GameTimeTimer = new OneShotTimer(this._timeLeft);
            }
        }

        protected override void RecieveData(BinaryReader reader)
        {
            StateID = (GameState)reader.ReadInt32();
            // The order and types here must match SendData: an int state, then a double holding
            // the seconds.
            _timeLeft = TimeSpan.FromSeconds(reader.ReadDouble());
            
        }

        protected override void SendData(BinaryWriter writer)
        {
            writer.Write((int)StateID);
            writer.Write(_timeLeft.TotalSeconds);
        }
    }
}
