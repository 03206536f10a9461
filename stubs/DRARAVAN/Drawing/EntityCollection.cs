// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.EntityCollection: only what the game calls.
using System.Collections.Generic;

namespace DRARAVAN.Drawing
{
    public class EntityCollection : List<DRARAVAN.Drawing.Entity>
    {
        Entity _owner;

        public EntityCollection(Entity owner)
        {
            _owner = owner;
        }

        public new void Add(Entity e)
        {
            e.RemoveFromParent();
            base.Add(e);
            e.SetParent(_owner);
        }

        public new bool Remove(Entity e)
        {
            if (!base.Remove(e))
                return false;
            e.SetParent(null);
            return true;
        }

        public new void Clear()
        {
            Entity[] old = ToArray();
            base.Clear();
            foreach (Entity e in old)
                e.SetParent(null);
        }
    }
}
