// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Entity: only what the game calls.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    public class Entity
    {
        Vector3 _position;
        Quaternion _rotation = Quaternion.Identity;
        Vector3 _scale = Vector3.One;

        public Entity()
        {
            Children = new EntityCollection(this);
            Visible = true;
            EntityColor = Color.White;
        }

        public EntityCollection Children { get; }
        public Entity Parent { get; private set; }

        public Scene Scene
        {
            get
            {
                Entity e = this;
                while (e.Parent != null)
                    e = e.Parent;
                return e as Scene;
            }
        }

        public object Tag { get; set; }
        public Vector3 LocalPosition { get { return _position; } set { _position = value; } }
        public Quaternion LocalRotation { get { return _rotation; } set { _rotation = value; } }
        public Vector3 LocalScale { get { return _scale; } set { _scale = value; } }

        public Matrix LocalToParent
        {
            get { return Matrix.CreateScale(_scale) * Matrix.CreateFromQuaternion(_rotation) * Matrix.CreateTranslation(_position); }
            set
            {
                // A degenerate matrix (CreateWorld facing along its up) keeps the old turn and size, as XNA did not throw.
                _position = value.Translation;
                if (!float.IsNaN(value.M11 + value.M12 + value.M13 + value.M21 + value.M22 + value.M23 + value.M31 + value.M32 + value.M33))
                    value.Decompose(out _scale, out _rotation, out _position);
            }
        }

        public Matrix LocalToWorld
        {
            get { return Parent == null ? LocalToParent : LocalToParent * Parent.LocalToWorld; }
        }

        public Matrix WorldToLocal { get { return Matrix.Invert(LocalToWorld); } }
        public Vector3 WorldPosition { get { return LocalToWorld.Translation; } }
        public bool Visible { get; set; }
        public int DrawPriority { get; set; }
        public Color EntityColor { get; set; }
        public Physics Physics { get; set; }
        public bool Collider { get; set; }
        public bool Collidee { get; set; }

        internal void SetParent(Entity parent)
        {
            Entity old = Parent;
            Parent = parent;
            OnParentChanged(old, parent);
        }

        public void RemoveFromParent()
        {
            if (Parent != null)
                Parent.Children.Remove(this);
        }

        public bool CollidesAgainist(Entity e)
        {
            return e != this;
        }

        public virtual void Update(DRARAVANGame game, GameTime gameTime)
        {
            OnUpdate(gameTime);
            if (Children.Count == 0)
                return;
            foreach (Entity child in Children.ToArray())
                if (child.Parent == this)
                    child.Update(game, gameTime);
        }

        protected virtual void OnUpdate(GameTime gameTime)
        {
        }

        protected virtual void OnParentChanged(Entity oldParent, Entity newParent)
        {
        }

        public virtual void OnAfterFrame()
        {
        }

        internal void AfterFrame()
        {
            OnAfterFrame();
            foreach (Entity child in Children.ToArray())
                child.AfterFrame();
        }

        internal void Gather(List<Entity> list, FilterCallback<Entity> filter)
        {
            if (!Visible || (filter != null && !filter(this)))
                return;
            list.Add(this);
            foreach (Entity child in Children)
                child.Gather(list, filter);
        }

        public virtual void Draw(GraphicsDevice device, GameTime gameTime, Matrix view, Matrix projection)
        {
        }

        public virtual void OnCollisionWith(Entity e, Plane collsionPlane)
        {
        }

        public virtual void ResolveCollsions(List<Entity> collidees, GameTime dt)
        {
            for (int i = 0; i < collidees.Count; i++)
            {
                Plane plane;
                if (CollidesAgainist(collidees[i]) && ResolveCollsion(collidees[i], out plane, dt))
                    OnCollisionWith(collidees[i], plane);
            }
        }

        public virtual bool ResolveCollsion(Entity e, out Plane collsionPlane, GameTime dt)
        {
            collsionPlane = new Plane();
            return false;
        }
    }
}
