// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Entity: only what the game calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public class Entity
    {
        public Entity() { throw new NotImplementedException(); }
        public EntityCollection Children { get; }
        public Entity Parent { get; }
        public Scene Scene { get; }
        public object Tag { get; set; }
        public Vector3 LocalPosition { get; set; }
        public Quaternion LocalRotation { get; set; }
        public Vector3 LocalScale { get; set; }
        public Matrix LocalToParent { get; set; }
        public Matrix LocalToWorld { get; }
        public Matrix WorldToLocal { get; }
        public Vector3 WorldPosition { get; }
        public bool Visible { get; set; }
        public int DrawPriority { get; set; }
        public Color EntityColor { get; set; }
        public Physics Physics { get; set; }
        public bool Collider { get; set; }
        public bool Collidee { get; set; }
        public void RemoveFromParent() { throw new NotImplementedException(); }
        public bool CollidesAgainist(Entity e) { throw new NotImplementedException(); }
        public virtual void Update(DRARAVANGame game, GameTime gameTime) { throw new NotImplementedException(); }
        protected virtual void OnUpdate(GameTime gameTime) { throw new NotImplementedException(); }
        protected virtual void OnParentChanged(Entity oldParent, Entity newParent) { throw new NotImplementedException(); }
        public virtual void OnAfterFrame() { throw new NotImplementedException(); }
        public virtual void Draw(GraphicsDevice device, GameTime gameTime, Matrix view, Matrix projection) { throw new NotImplementedException(); }
        public virtual void OnCollisionWith(Entity e, Plane collsionPlane) { throw new NotImplementedException(); }
        public virtual void ResolveCollsions(List<Entity> collidees, GameTime dt) { throw new NotImplementedException(); }
        public virtual bool ResolveCollsion(Entity e, out Plane collsionPlane, GameTime dt) { throw new NotImplementedException(); }
    }
}
