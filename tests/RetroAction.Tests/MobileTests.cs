/*
 * Runs the phone front end headless through a CocosSharp CCGameView, stepping it by 1/60 second
 * per frame and feeding it touches at screen points. Game supplies the temporary folder and reads
 * state through Game.Private. The test checks the 320-wide design resolution, the CcsImage canvas,
 * the virtual pad, the stage music, and the touch areas for walking, jumping, attack and pause.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CocosSharp;
using net.norletix.cross.platform.mobile;
using RetroAction.Core;
using Xunit;

namespace RetroAction.Tests
{
    public class MobileTests
    {
        private static void Frames(CCGameView view, int n)
        {
            for (int i = 0; i < n; i++) view.Step(1 / 60f);
        }

        /// <summary>
        /// After the touch ends, one more frame runs so the game sees the release before the next
        /// check.
        /// </summary>
        private static void Touch(CCGameView view, float x, float y, int frames)
        {
            List<CCTouch> touches = new List<CCTouch> { new CCTouch(1, x, y) };
            view.TouchesBegan(touches);
            Frames(view, frames);
            view.TouchesEnded(touches);
            Frames(view, 1);
        }

        [Fact]
        public void M1_M2_M3_LoadTouchAndOutputThroughTheVirtualPad()
        {
            using (Game game = new Game())
            {
                int ads = 0;
                GameDelegate.AdShowing = () => ads++;
                CCGameView view = new CCGameView();
                GameDelegate.LoadGame(view, EventArgs.Empty);
                Assert.Equal(320, view.DesignResolution.Width);
                game.control = MainControl.control;
                Assert.IsType<CcsImage>(game.control.getImage());
                // a scaled part of an image, then the whole image again
                CcsImage hart = new CcsImage("/Resources/Images/etc/hart.png");
                ((CcsImage)game.control.getImage()).DrawImage(hart, 10, 10, 20, 20, 0, 0, 4, 4);
                // After the scaled draw, the heart sprite is left at 10 by 10 in its content size
                // and its texture rectangle.
                Assert.Equal(new[] { 10f, 10f, 10f }, new[] { hart.sprite.ContentSize.Width, hart.sprite.ContentSize.Height, hart.sprite.TextureRectInPixels.Size.Width });
                // The pad is null until the game initialises.
                Assert.Null(game.control.pad);
                // after a second the game initialises and the pad appears
                Frames(view, 62);
                Assert.Same(VirtualPad.getInstance(), game.control.pad);
                Assert.Equal("title", game.Scene);
                Frames(view, 30);
                // There is no save, so a touch at (160, 95) starts a new game at stage 0.
                Touch(view, 160, 95, 2);
                Assert.Equal("dungeon", game.Scene);
                Assert.Equal(0, game.control.currentStage);
                // the stage music plays from the program's sound files, and comes back after a pause
                object music = Game.Private(typeof(CcsSound), "engineBGM");
                Assert.StartsWith("/Resources/Sounds/", (string)Game.Private(music, "music"));
                RetroAction.Core.core.SoundManager.pause();
                RetroAction.Core.core.SoundManager.resume();
                // After pause and resume, the music is no longer flagged as paused.
                Assert.False((bool)Game.Private(music, "musicPaused"));
                Frames(view, 40);
                float x = game.Player.posx, y = game.Player.posy;
                // A touch at (70, 50) held for 30 frames walks more than 20 pixels, and a touch at
                // (250, 36) held for 10 frames jumps more than 20 pixels.
                Touch(view, 70, 50, 30);
                Assert.True(game.Player.posx > x + 20);
                Touch(view, 250, 36, 10);
                Assert.True(game.Player.posy < y - 20);
                // Attack uses touch id 2, a different finger from the earlier touches, and is held
                // for two frames so the swing has started.
                List<CCTouch> attack = new List<CCTouch> { new CCTouch(2, 296, 36) };
                view.TouchesBegan(attack);
                Frames(view, 2);
                Assert.NotEqual(0, game.Player.sword.sword_type);
                view.TouchesEnded(attack);
                Frames(view, 30);
                // The touch at (112, 36) both pauses and resumes, and pausing asks for one ad.
                Touch(view, 112, 36, 2);
                Assert.Equal("pause", game.Scene);
                Assert.Equal(1, ads);
                Touch(view, 112, 36, 2);
                Assert.Equal("dungeon", game.Scene);
                // a finger dragged from jump onto pause lets both go when it lifts
                view.TouchesBegan(new List<CCTouch> { new CCTouch(3, 250, 36) });
                Frames(view, 2);
                view.TouchesMoved(new List<CCTouch> { new CCTouch(3, 112, 36) });
                Frames(view, 2);
                view.TouchesEnded(new List<CCTouch> { new CCTouch(3, 112, 36) });
                Frames(view, 1);
                Assert.Equal("pause", game.Scene);
                Assert.False(game.control.pad.ButtonCross);
            }
        }
    }
}
