// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.AchievementScreen<T>: only what the game calls.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Input;

namespace DRARAVAN.Drawing.UI
{
    public class AchievementScreen<T> : DRARAVAN.Drawing.UI.Screen where T : PlayerStats
    {
        AchievementManager<T> _manager;
        SpriteFont _titleFont, _descriptionFont;
        Texture2D _dummyTexture;
        int _selected, _top;

        public AchievementScreen(AchievementManager<T> manager, SpriteFont titleFont, SpriteFont descriptionFont, Texture2D dummyTexture) : base(true, false)
        {
            _manager = manager;
            _titleFont = titleFont;
            _descriptionFont = descriptionFont;
            _dummyTexture = dummyTexture;
        }

        public string ClickSound { get; set; }

        protected override void OnPlayerInput(GameController controller, GameTime gameTime)
        {
            int selected = MathHelper.Clamp(_selected + controller.MenuMove, 0, _manager.AchievementList.Count - 1);
            if (selected != _selected)
            {
                PlaySound(ClickSound);
                _selected = selected;
            }
            if (controller.PressedButtons.B || controller.PressedButtons.Back)
            {
                PlaySound(ClickSound);
                PopMe();
            }
            base.OnPlayerInput(controller, gameTime);
        }

        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Rectangle safe = device.Viewport.TitleSafeArea;
            int height = _titleFont.LineSpacing + _descriptionFont.LineSpacing + 16;
            Vector2 position = new Vector2(safe.Left, safe.Top);
            spriteBatch.Begin();
            spriteBatch.Draw(_dummyTexture, device.Viewport.Bounds, new Color(0, 0, 0, 180));
            DrawingTools.DrawOutlinedText(spriteBatch, _titleFont, "Awards", position, Color.White, Color.Black, 1);
            position.Y += _titleFont.LineSpacing + 10;
            int rows = Math.Max(1, (int)(safe.Bottom - position.Y) / height);
            _top = MathHelper.Clamp(_top, _selected - rows + 1, _selected);
            for (int i = _top; i < Math.Min(_manager.AchievementList.Count, _top + rows); i++)
            {
                AchievementManager<T>.Achievement achievement = _manager.AchievementList[i];
                if (i == _selected)
                    spriteBatch.Draw(_dummyTexture, new Rectangle(safe.Left, (int)position.Y, safe.Width, height - 4), Color.White * 0.15f);
                DrawingTools.DrawOutlinedText(spriteBatch, _titleFont, achievement.Name, position, Color.White, Color.Black, 1);
                Vector2 line = position + new Vector2(10, _titleFont.LineSpacing);
                DrawingTools.DrawOutlinedText(spriteBatch, _descriptionFont, achievement.HowToUnlock + "  " + achievement.ProgressTowardsUnlockMessage, line, Color.LightGray, Color.Black, 1);
                Rectangle bar = new Rectangle(safe.Right - 310, (int)position.Y + 10, 300, 10);
                spriteBatch.Draw(_dummyTexture, bar, Color.DimGray);
                spriteBatch.Draw(_dummyTexture, new Rectangle(bar.X, bar.Y, (int)(bar.Width * achievement.ProgressTowardsUnlock), bar.Height), Color.LimeGreen);
                position.Y += height;
            }
            spriteBatch.End();
            base.OnDraw(device, spriteBatch, gameTime);
        }
    }
}
