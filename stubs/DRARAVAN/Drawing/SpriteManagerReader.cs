// Content reader for the engine's SpriteManager (.xnb: Texture2D object, int count, then name and x, y, width, height per sprite).
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DRARAVAN.Drawing
{
    internal class SpriteManagerReader : ContentTypeReader<SpriteManager>
    {
        protected override SpriteManager Read(ContentReader input, SpriteManager existingInstance)
        {
            SpriteManager sheet = new SpriteManager();
            Texture2D texture = input.ReadObject<Texture2D>();
            int count = input.ReadInt32();
            for (int i = 0; i < count; i++)
                sheet.Sprites.Add(input.ReadString(), new Sprite(texture, new Rectangle(input.ReadInt32(), input.ReadInt32(), input.ReadInt32(), input.ReadInt32())));
            return sheet;
        }
    }
}
