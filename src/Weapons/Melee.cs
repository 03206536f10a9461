/*
 * Short-lived melee probe. After SetPosition places it, each collision pass sweeps it from its
 * last position to its current one against the world mesh and other players' capsules. On the
 * nearest hit it stops, plays a hit sound at its audio emitter and detaches. When that hit is a
 * living player other than the local one, and the local gamer is local, it reports the hit over
 * the network and awards points for unshielded opponents. OnUpdate also detaches it once it has
 * moved more than 0.1 units from its start.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DRARAVAN.IO;
using DRARAVAN.Audio;

using DRARAVAN.AvatarLaserWars2.Weapons.Grenades;
using DRARAVAN.Drawing.Particles;
using DRARAVAN.Drawing.Lights;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Net;

using DRARAVAN.Drawing.Drawing2D;
using DRARAVAN.Drawing;

namespace DRARAVAN.AvatarLaserWars2.Weapons
{
    internal class Melee : Entity
    {
        private Vector3 _lastPosition;
        Vector3 _firstPosition;
        private bool _firstUpdate = true;
        AvatarLaserWars2Game _game;
        Player _localPlayer { get { return AvatarLaserWars2Game.Instance.LocalPlayer; } }

        public AudioEmitter Emitter = new AudioEmitter();

        List<Polygon2D.IntersectionData> intersections = new List<Polygon2D.IntersectionData>();
        List<Polygon2D> colPolys = new List<Polygon2D>();

        public BasicPhysics MeleePhysics { get { return (BasicPhysics)Physics; } }

        public Melee(AvatarLaserWars2Game game)
        {
            this.Collider = true;
            this.Physics = new BasicPhysics(this);
            _game = game;
        }

        protected override void OnUpdate(GameTime gameTime)
        {
            // _lastPosition is updated at the end of each ResolveCollsions, so this compares the
            // start point with where the probe stood after the last collision pass; past 0.1 units
            // the probe detaches.
            if (Vector3.Distance(_firstPosition, _lastPosition) > .1)
                this.RemoveFromParent();

            //take care of 3D sound
            Emitter.Velocity = new Vector3(0, 0, 0);
            this.Emitter.Position = this.LocalPosition;
            this.Emitter.Up = new Vector3(0, 1, 0);
            this.Emitter.Forward = new Vector3(0, 0, 1);

            base.OnUpdate(gameTime);
        }

        /// <summary>
        /// Sets the start point, sweep origin and position together. Clearing _firstUpdate makes
        /// the first sweep start here rather than at the local player.
        /// </summary>
        public void SetPosition(Vector3 position)
        {
            this._lastPosition = this._firstPosition = this.LocalPosition = position;
            this._firstUpdate = false;
        }


        public override void OnCollisionWith(Entity e, Plane collsionPlane)
        {
            if (this.Parent != null)
            {
                if (e is Player && e != _localPlayer)
                {
                    Player p = (Player)e;
                    // Only the local gamer's probe reports hits, and dead targets are ignored.
                    if (!p.Dead && _localPlayer.Gamer.IsLocal)
                    {
                        // The MeleeHits stat and the 10 points need an unshielded opponent, but
                        // the hit indicator and network message below are also sent for shielded
                        // or same-team targets.
                        if (!p.Shielded && _localPlayer.Team != p.Team)
                        {
                            _game.PlayerStats.MeleeHits++;
                            _game.GameScreen.HUD.PointsEarned(10, "");
                        }

                        _game.GameScreen.HUD.drawHitIndicator = true;
                        Net.PlayerHitMeleeMessage.Send((LocalNetworkGamer)_localPlayer.Gamer, p.Gamer);
                    }
                }

                // This also runs for world hits, so every impact stops the probe, plays the sound
                // and detaches it.
                this.MeleePhysics.WorldVelocity = new Vector3(0, 0, 0);
                SoundManager.Instance.PlayInstance("Hit", Emitter);
                this.RemoveFromParent();
            }
            base.OnCollisionWith(e, collsionPlane);
        }


        /// <summary>
        /// Same vertical-plane construction as the bullet class: 2D X,Y become world X,Z.
        /// </summary>
        public static Plane FromLine(LineF2D line)
        {
            return new Plane(new Vector3(line.Start.X, 0, line.Start.Y), new Vector3(line.End.X, 0, line.End.Y), new Vector3(line.End.X, 1, line.End.Y));
        }

        public override void ResolveCollsions(List<Entity> collidees, GameTime dt)
        {
            Entity collidee = null;
            Plane collsionPlane = new Plane();

            for (int i = 0; i < collidees.Count; i++)
            {
                var e = collidees[i];
                if (this.CollidesAgainist(e))
                {
                    LineF3D line;
                    // Without a prior SetPosition, the segment starts at the local player's X,Z at
                    // the probe's own height.
                    if (_firstUpdate)
                        line = new LineF3D(new Vector3(_localPlayer.LocalPosition.X, this.LocalPosition.Y, _localPlayer.LocalPosition.Z), this.LocalPosition);
                    else
                        line = new LineF3D(_lastPosition, this.LocalPosition);

                    if (e is Environment.World)
                    {
                        Environment.World w = (Environment.World)e;
                        Triangle3D? col;
                        var dis = w._collsion.CollidesWith(line, out col);
                        colPolys.Clear();
                        if (dis != null)
                        {
                            this.LocalPosition = line.GetValue(dis.Value);
                            collsionPlane = col.Value.GetPlane();
                            collidee = e;
                        }
                    }
                    else if (e is Player && e != _localPlayer && !_firstUpdate)
                    {
                        Player p = (Player)e;
                        Capsule cap = p.PlayerCapsule;
                        // If the previous position is already inside this capsule, the segment
                        // test is skipped for that player.
                        if (!cap.Contains(this._lastPosition))
                        {
                            float? dis;
                            float? dis2;
                            if (line.Intersects(cap, out dis, out dis2) > 0)
                            {
                                var value = dis.Value;
                                // A hit at zero distance records no collidee for this player.
                                if (value == 0)
                                {
                                    collsionPlane = new Plane();
                                }
                                else
                                {
                                    collidee = e;
                                    this.LocalPosition = line.GetValue(value);
                                    Vector3 end = new Vector3(e.LocalPosition.X, 0, e.LocalPosition.Z);
                                    Vector3 start = new Vector3(this.LocalPosition.X, 0, this.LocalPosition.Z);
                                    // c is the horizontal vector from probe to player, rotated 90
                                    // degrees about Y. For a probe at (9,0,0) and a player at
                                    // (10,0,0), c becomes (0,0,1), so the three points span Y and
                                    // Z and the plane's normal lies along X, the line to the
                                    // player.
                                    Vector3 c = end - start;
                                    c = new Vector3(-c.Z, 0, c.X);
                                    collsionPlane = new Plane(this.LocalPosition, new Vector3(this.LocalPosition.X, 1000, this.LocalPosition.Z), this.LocalPosition + c);
                                }
                            }
                        }
                    }
                }
            }

            // Only the last recorded hit is handled, and because each hit moves the probe and
            // shortens later segments, that is the nearest one.
            if (collidee != null)
                OnCollisionWith(collidee, collsionPlane);
            _lastPosition = this.LocalPosition;
            _firstUpdate = false;
        }

    }
}
