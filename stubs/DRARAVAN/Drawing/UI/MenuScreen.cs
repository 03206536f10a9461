// Replacement for the DRARAVAN engine's DRARAVAN.Drawing.UI.MenuScreen: only what the game calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Input;

namespace DRARAVAN.Drawing.UI
{
    public class MenuScreen : DRARAVAN.Drawing.UI.Screen
    {
        SpriteFont _font;
        Color _textColor;
        Color _selectedColor;
        List<MenuItemElement> _items = new List<MenuItemElement>();
        int _selected = -1;

        public MenuScreen(SpriteFont font, Color textColor, Color selectedColor, bool drawBehind) : base(true, drawBehind)
        {
            _font = font;
            _textColor = textColor;
            _selectedColor = selectedColor;
        }

        public string SelectSound { get; set; }
        public string ClickSound { get; set; }
        public int LineSpacing { get; set; }
        public VerticalAlignmentTypes VerticalAlignment { get; set; }
        public HorizontalAlignmentTypes HorizontalAlignment { get; set; }
        public Rectangle DrawArea { get; set; }
        public event EventHandler<SelectedMenuItemArgs> MenuItemSelected;

        public MenuItemElement AddMenuItem(string text, object tag)
        {
            return AddMenuItem(text, null, tag);
        }

        public MenuItemElement AddMenuItem(string text, string description, object tag)
        {
            MenuItemElement item = new MenuItemElement(text, description, tag);
            _items.Add(item);
            return item;
        }

        protected virtual void OnMenuItemFocus(MenuItemElement selectedControl) { }

        void MoveSelection(int step)
        {
            int index = _selected;
            for (int i = 0; i < _items.Count; i++)
            {
                index = (index + step + _items.Count) % _items.Count;
                if (_items[index].Visible)
                {
                    if (index != _selected)
                    {
                        _selected = index;
                        OnMenuItemFocus(_items[index]);
                    }
                    return;
                }
            }
        }

        protected override void OnUpdate(DRARAVANGame game, GameTime gameTime)
        {
            if (_selected < 0 || !_items[_selected].Visible)
                MoveSelection(1);
            base.OnUpdate(game, gameTime);
        }

        protected override void OnPlayerInput(GameController controller, GameTime gameTime)
        {
            if (controller.MenuMove != 0)
            {
                PlaySound(SelectSound);
                MoveSelection(controller.MenuMove);
            }
            if (controller.PressedButtons.A && _selected >= 0)
            {
                PlaySound(ClickSound);
                MenuItemSelected?.Invoke(this, new SelectedMenuItemArgs(_items[_selected]));
            }
            else if (controller.PressedButtons.B)
            {
                PlaySound(ClickSound);
                PopMe();
            }
            base.OnPlayerInput(controller, gameTime);
        }

        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Vector2 position = new Vector2(DrawArea.Left, DrawArea.Top);
            spriteBatch.Begin();
            for (int i = 0; i < _items.Count; i++)
            {
                MenuItemElement item = _items[i];
                if (!item.Visible)
                    continue;
                Vector2 size = _font.MeasureString(item.Text);
                if (HorizontalAlignment == HorizontalAlignmentTypes.Center)
                    position.X = DrawArea.Center.X - size.X / 2;
                Color color = i == _selected ? _selectedColor : item.TextColor ?? _textColor;
                DrawingTools.DrawOutlinedText(spriteBatch, _font, item.Text, position, color, Color.Black, 1);
                position.Y += _font.LineSpacing + LineSpacing;
            }
            spriteBatch.End();
            base.OnDraw(device, spriteBatch, gameTime);
        }
    }
}
