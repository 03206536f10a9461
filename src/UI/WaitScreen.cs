/*
 * Shows a flashing message while a long operation runs as a queued work item. DoWait pushes the
 * screen onto a group and queues the work. Once the work returns, it calls PopMe and then runs the
 * optional completion callback from that same work item.
 */
using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DRARAVAN.Drawing;
using DRARAVAN.Drawing.UI;
using DRARAVAN.Timers;

namespace DRARAVAN.AvatarLaserWars2.UI
{
    public class WaitScreen : DRARAVAN.Drawing.UI.Screen
    {
        string _message;
        SpriteFont _largeFont;
        OneShotTimer textFlashTimer = new OneShotTimer(TimeSpan.FromSeconds(.5), true);

        public WaitScreen(string message)
            : base(true, false)
        {
            _message = message;
            // The font is read once here, so a screen built before the game has loaded it holds
            // null, and MeasureString in OnDraw then throws.
            _largeFont = AvatarLaserWars2Game.Instance._largeSpaceFont;
        }

        public static void DoWait(ScreenGroup group, string message, ThreadStart longOperation, ThreadStart onComplete)
        {
            WaitScreen waitScreen = new WaitScreen(message);
            group.PushScreen(waitScreen);

            TaskScheduler.QueueUserWorkItem(delegate
            {
                longOperation();
                waitScreen.PopMe();
                if (onComplete != null)
                {
                    onComplete();
                }
            }, null);
        }

        protected override void OnDraw(GraphicsDevice device, SpriteBatch spriteBatch, GameTime gameTime)
        {
            Rectangle titleSafeArea = device.Viewport.TitleSafeArea;
            Vector2 size = _largeFont.MeasureString(_message);

            // The timer advances only while drawing. The colour moves from white toward MenuBlue
            // as PercentComplete rises, and starts over once the expired timer is reset.
            textFlashTimer.Update(gameTime.ElapsedGameTime);
            Color drawColor = Color.Lerp(Color.White, ALW2Colors.MenuBlue, textFlashTimer.PercentComplete);
            if (textFlashTimer.Expired)
                textFlashTimer.Reset();

            spriteBatch.Begin();
            // The message is centred on the title-safe area from its measured size and drawn
            // outlined in black.
            DrawingTools.DrawOutlinedText(spriteBatch, _largeFont, _message, new Vector2(titleSafeArea.Center.X - size.X / 2, titleSafeArea.Center.Y - size.Y / 2), drawColor, Color.Black, 1);
            spriteBatch.End();

            base.OnDraw(device, spriteBatch, gameTime);
        }
    }
}
