// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.Scene: only what the game calls.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Drawing.Lights;

namespace DRARAVAN.Drawing
{
    public class Scene : DRARAVAN.Drawing.Entity
    {
        List<Entity> _list = new List<Entity>();
        List<Entity> _collidees = new List<Entity>();

        public List<Light> Lights { get; } = new List<Light>();

        // Direct children are in world space: they collide, then their physics moves them.
        public override void Update(DRARAVANGame game, GameTime gameTime)
        {
            base.Update(game, gameTime);

            Entity[] top = Children.ToArray();
            _collidees.Clear();
            _collidees.AddRange(top.Where(e => e.Collidee));
            foreach (Entity e in top)
                if (e.Collider && e.Parent == this)
                    e.ResolveCollsions(_collidees, gameTime);
            foreach (Entity e in top)
                if (e.Physics != null && e.Parent == this)
                    e.Physics.Move(gameTime.ElapsedGameTime);

            _list.Clear();
            Gather(_list, null);
            Lights.Clear();
            Lights.AddRange(_list.OfType<Light>());
        }

        internal void Draw(GraphicsDevice device, GameTime gameTime, Matrix view, Matrix projection, FilterCallback<Entity> filter)
        {
            _list.Clear();
            Gather(_list, filter);
            foreach (Entity e in _list.OrderBy(e => e.DrawPriority).ToArray())
                e.Draw(device, gameTime, view, projection);
        }
    }
}
