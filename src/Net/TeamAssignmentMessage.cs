/*
 * Sends and applies team assignments as a list of gamer IDs that belong to team one; every other
 * gamer goes to team two. Send either deals teams in alternating order or copies the current
 * teams. Receivers call AssignTeams, which sets each Player's team or queues gamers that have no
 * Player yet on the game's registration lists. On the wire the message is one count byte followed
 * by one byte per ID.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using DRARAVAN.Audio;
using DRARAVAN.Net;
using System.IO;

namespace DRARAVAN.AvatarLaserWars2.Net
{
    public class TeamAssignmentMessage:Message
    {
        /// <summary>
        /// Holds only team-one IDs. Being absent from this list means team two.
        /// </summary>
        public List<byte> Team1IDs;

        protected override Microsoft.Xna.Framework.Net.SendDataOptions SendDataOptions
        {
            get { return SendDataOptions.Reliable | SendDataOptions.InOrder; }
        }

        private TeamAssignmentMessage()
        {

        }

        public static void Send(LocalNetworkGamer from, GamerCollection<NetworkGamer> AllGamers, bool AssignTeams)
        {
            TeamAssignmentMessage message = GetSendInstance<TeamAssignmentMessage>();

            message.Team1IDs = new List<byte>();

            if (AssignTeams)
            {
                // The first gamer with a Player tag goes to team one, the next to team two, and so
                // on. For tagged gamers at indices 0 to 3, the gamers at 0 and 2 are on team one.
                // Untagged gamers are skipped without flipping the toggle.
                bool toggle = true;

        

                for (int i = 0; i < AllGamers.Count; i++)
                {
                    NetworkGamer g = AllGamers[i];

                    if (g.Tag != null)
                    {
                        if (toggle)
                            message.Team1IDs.Add(g.Id);

                        toggle = !toggle;


                    }
                }
            }
            else
            {
                
                // This branch keeps the teams the players already have.
                for (int i = 0; i < AllGamers.Count; i++)
                {
                    NetworkGamer g = AllGamers[i];

                    if (g.Tag != null)
                    {
                        Player p = (Player)g.Tag;

                        if (p.Team == Team.One)
                            message.Team1IDs.Add(g.Id);
                    }
                }
            }

            message.DoSend(from);
        }

        public void AssignTeams(GamerCollection<NetworkGamer> AllGamers)
        {


           
                // Every gamer is placed, so anyone missing from Team1IDs, including a gamer that
                // joined after the message was built, ends up on team two.
                for (int i = 0; i < AllGamers.Count; i++)
                {
                    NetworkGamer g = AllGamers[i];

                    if (g.Tag != null)
                    {
                        Player p = (Player)g.Tag;

                        if (Team1IDs.Contains(g.Id))
                        {
                            p.Team = Team.One;
                          
                        }
                        else
                        {
                            p.Team = Team.Two;
                        }


                    }
                    else
                    {
                        // A gamer with no Player tag yet is queued by team, for registration when
                        // its Player is created.
                        if (Team1IDs.Contains(g.Id))
                            AvatarLaserWars2Game.Instance.Team1GamersToRegister.Add(g);
                        else
                            AvatarLaserWars2Game.Instance.Team2GamersToRegister.Add(g);
                    }
                }
            


        }

        protected override void RecieveData(BinaryReader reader)
        {
            Team1IDs = new List<byte>();
            // The count is a single byte, matching the byte written in SendData.
            int count = reader.ReadByte();

            for (int i = 0; i < count; i++)
                Team1IDs.Add(reader.ReadByte());


        }

        protected override void SendData(BinaryWriter writer)
        {
            // The count is cast to a byte, so the format holds at most 255 IDs.
            writer.Write((byte)Team1IDs.Count);
            for (int i = 0; i < Team1IDs.Count; i++)
                writer.Write(Team1IDs[i]);

        }
    }
}
