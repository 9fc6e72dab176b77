/*
 * Runs the game inside a CocosSharp layer. On entering the scene it disposes any leftover
 * MainControl, gets the current one and shows one frame drawn into the control's image texture. A
 * second later it sets up the on-screen pad, the touch listener and a main loop that runs on every
 * tick. Each tick updates game logic and sound, redraws the texture and counts a logic frame,
 * while each render pass counts a draw frame. The touch handlers turn finger positions over the
 * pad sprites into bits of pad.JoyInfoEx.dwButtons, which the game reads as controller input.
 */
namespace RetroAction.Core.Layers {
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using CocosSharp;
    using core;
    using net.norletix.cross;
    using net.norletix.cross.platform.mobile;
    using sprite;
    using util;
    class MainLayer : CCLayer {
        /// <summary>
        /// Shared frame counter: VisitRenderer advances its draw count, mainloop its logic count,
        /// and control.draw and SoundManager read it.
        /// </summary>
        private FrameControler fcon = new FrameControler();
        /// <summary>
        /// Maps a touch id to the dwButtons mask that touch last set, so several fingers can hold
        /// different buttons at once and one finger's release clears only its own bits.
        /// </summary>
        private Dictionary<int, uint> keyDic = new Dictionary<int, uint>();
        private MainControl control;
        private CcsImage img;
        private CrossPad pad;
        private CCSprite button_stick;
        private CCSprite button_jump;
        private CCSprite button_atack;
        private CCSprite button_pause;
        private CCSprite button_sp1;
        private CCSprite button_sp2;
        private CCSprite[] buttons;
        private CCSprite button_start;
        private CCSprite button_continue;
        protected override void AddedToScene() {
            base.AddedToScene();

            CcsImage.init();
            CrossResourceLoader.setPlatform(new MobileResourceLoader());
            // Disposes a control left over from an earlier scene before asking
            // MainControl.getControl for the current one.
            if (MainControl.control != null) MainControl.control.Dispose();
            control = MainControl.getControl();

            img = control.getImage() as CcsImage;
            // The control's image texture is placed as one sprite at the layer origin, z-order 0;
            // all game drawing goes into this texture, not into separate nodes.
            img.texture.Sprite.Position = new CCPoint(0, 0);
            AddChild(img.texture.Sprite, 0);
            
            //init draw
            img.texture.Begin();
            // Draws one frame right away so the screen is not empty during the one-second wait
            // before initialize; the Begin, DNodeReset, draw, DNodeNext, End bracket is the same
            // one mainloop uses.
            img.DNodeReset();
            control.draw(fcon);
            img.DNodeNext();
            img.texture.End();
            // initialize runs once, one second after the layer joins the scene.
            this.ScheduleOnce(t => {
                initialize();
            }, 1f);
        }

        /// <summary>
        /// Runs on each render pass; after the layer is drawn it advances the frame controller's
        /// draw-frame count.
        /// </summary>
        protected override void VisitRenderer(ref CCAffineTransform worldTransform) {
            base.VisitRenderer(ref worldTransform);
            fcon.nowaitNextDrawFrame();
        }

        private void initialize() {
            // Blocks the scheduler thread for 100 ms, once before setup and once after.
            Task.Delay(100).Wait();
            // control.init must run before setPad, because setPad copies control.pad. The listener
            // is added only after the pad sprites exist, since the handlers test their bounding
            // boxes.
            control.init();
            setPad();
            // Cancelled touches go to the same handler as ended ones, so their bits are released
            // too.
            var listener = new CCEventListenerTouchAllAtOnce() {
                IsEnabled = true,
                OnTouchesBegan = CCEventListener_TouchBegan,
                OnTouchesMoved = CCEventListener_TouchMoved,
                OnTouchesCancelled = CCEventListener_TouchEnded,
                OnTouchesEnded = CCEventListener_TouchEnded
            };
            AddEventListener(listener, this);
            CcsImage.loadFont();
            Task.Delay(100).Wait();
            // From here mainloop runs on every scheduler tick.
            Schedule(t => mainloop());
        }

        /// <summary>
        /// Lays out the pad. The stick sits at (40,50). The action buttons form one row at y=36,
        /// stepping 46 left from x=296: atack 296, jump 250, sp1 204, sp2 158, pause 112. Start and
        /// continue are stacked at x=160.
        /// </summary>
        private void setPad() {
            button_stick = new CCSprite("/Resources/Images/etc/button76.png");
            button_jump = new CCSprite("/Resources/Images/etc/buttonJump.png");
            button_atack = new CCSprite("/Resources/Images/etc/buttonAtack.png");
            button_pause = new CCSprite("/Resources/Images/etc/buttonPause.png");
            button_sp1 = new CCSprite("/Resources/Images/etc/button46.png");
            button_sp2 = new CCSprite("/Resources/Images/etc/button46.png");
            button_start = new CCSprite("/Resources/Images/etc/newgame.png");
            button_continue = new CCSprite("/Resources/Images/etc/continue.png");
            buttons = new CCSprite[] {
                button_stick,
                button_jump, button_atack,
                button_sp1, button_sp2, button_pause,
                button_start,button_continue
            };
            int pad_num = 46;
            button_stick.Position = new CCPoint(40, 50);
            button_atack.Position = new CCPoint(296, 36);
            button_jump.Position = new CCPoint(296 - pad_num, 36);
            button_sp1.Position = new CCPoint(296 - pad_num * 2, 36);
            button_sp2.Position = new CCPoint(296 - pad_num * 3, 36);
            button_pause.Position = new CCPoint(296 - pad_num * 4, 36);
            button_start.Position = new CCPoint(160 , 95);
            button_continue.Position = new CCPoint(160, 73);
            foreach (var bt in buttons) {
                bt.IsAntialiased = false;
                // Opacity 48 out of 255 leaves the buttons see-through over the game image.
                bt.Opacity = 48;
                AddChild(bt, 0);
            }
            // Opacity 0 hides these four, but the bounding-box tests in the touch handlers ignore
            // opacity, so they still answer touches where they sit.
            button_start.Opacity = 0;
            button_continue.Opacity = 0;
            button_sp1.Opacity = 0;
            button_sp2.Opacity = 0;
            // This is the pad object the game reads, so bits written here become its input.
            pad = control.pad;
        }

        /// <summary>
        /// One logic step per tick: update game state, let SoundManager act on the current frame
        /// count, redraw into the texture, then count the logic frame.
        /// </summary>
        private void mainloop() {
            control.update();
            SoundManager.update(fcon.getFrameCount());
            img.texture.Begin();
            img.DNodeReset();
            control.draw(fcon);
            img.DNodeNext();
            img.texture.End();
            fcon.nowaitNextLogicFrame();
        }

        /// <summary>
        /// Each new touch is tested against the pad sprites in a fixed order. Only the first hit
        /// counts, so where boxes overlap the earlier sprite wins. A touch on no sprite sets
        /// nothing and gets no keyDic entry.
        /// </summary>
        private void CCEventListener_TouchBegan(List<CCTouch> touchs, CCEvent touchEvent) {
            foreach (var touch in touchs) {
                if (button_stick.BoundingBox.ContainsPoint(touch.Location)) {
                    // Clears the four stick bits (30, 28, 27 and 29) before working out the new
                    // direction.
                    pad.JoyInfoEx.dwButtons &= 0b1011_1111_1111_1111_1111_1111_1111_1111;
                    pad.JoyInfoEx.dwButtons &= 0b1110_1111_1111_1111_1111_1111_1111_1111;
                    pad.JoyInfoEx.dwButtons &= 0b1111_0111_1111_1111_1111_1111_1111_1111;
                    pad.JoyInfoEx.dwButtons &= 0b1101_1111_1111_1111_1111_1111_1111_1111;
                    // X is compared with the stick's own X of 40 ±5, giving below 35 and above 45.
                    // Y is compared with a fixed centerY of 40, not the stick's Y of 50, giving
                    // above 55 and below 30. Example: a touch at (30,60) sets bits 30 and 27; a
                    // touch at (40,45) sets none.
                    int span = 5;
                    int centerY = 40;
                    uint btn = 0;
                    if (touch.Location.X < button_stick.Position.X - span) {
                        pad.JoyInfoEx.dwButtons |= 0b0100_0000_0000_0000_0000_0000_0000_0000;
                        btn |= 0b0100_0000_0000_0000_0000_0000_0000_0000;
                    }
                    if (touch.Location.X > button_stick.Position.X + span) {
                        pad.JoyInfoEx.dwButtons |= 0b0001_0000_0000_0000_0000_0000_0000_0000;
                        btn |= 0b0001_0000_0000_0000_0000_0000_0000_0000;
                    }
                    if (touch.Location.Y > (centerY + span * 3)) {
                        pad.JoyInfoEx.dwButtons |= 0b0000_1000_0000_0000_0000_0000_0000_0000;
                        btn |= 0b0000_1000_0000_0000_0000_0000_0000_0000;
                    }
                    if (touch.Location.Y < (centerY - span * 2)) {
                        pad.JoyInfoEx.dwButtons |= 0b0010_0000_0000_0000_0000_0000_0000_0000;
                        btn |= 0b0010_0000_0000_0000_0000_0000_0000_0000;
                    }
                    // The mask is stored even when it is zero, so a later move or end for this id
                    // finds an entry.
                    keyDic[touch.Id] = btn;
                    continue;
                }

                // Each button ORs in one bit and records it as this touch's mask: jump bit 1,
                // atack bit 2, sp1 bit 6, sp2 bit 3, pause bit 4, start bit 14, continue bit 15.
                if (button_jump.BoundingBox.ContainsPoint(touch.Location)) {
                    pad.JoyInfoEx.dwButtons |= 0b0000_0000_0000_0000_0000_0000_0000_0010;
                    keyDic[touch.Id] = 0b0000_0000_0000_0000_0000_0000_0000_0010;
                    continue;
                }

                if (button_atack.BoundingBox.ContainsPoint(touch.Location)) {
                    pad.JoyInfoEx.dwButtons |= 0b0000_0000_0000_0000_0000_0000_0000_0100;
                    keyDic[touch.Id] =                         0b0000_0000_0000_0000_0000_0000_0000_0100;
                    continue;
                }
                
                if (button_sp1.BoundingBox.ContainsPoint(touch.Location)) {
                    pad.JoyInfoEx.dwButtons |= 0b0000_0000_0000_0000_0000_0000_0100_0000;
                    keyDic[touch.Id] =                         0b0000_0000_0000_0000_0000_0000_0100_0000;
                    continue;
                }
                
                if (button_sp2.BoundingBox.ContainsPoint(touch.Location)) {
                    pad.JoyInfoEx.dwButtons |= 0b0000_0000_0000_0000_0000_0000_0000_1000;
                    keyDic[touch.Id] =                         0b0000_0000_0000_0000_0000_0000_0000_1000;
                    continue;
                }
                
                if (button_pause.BoundingBox.ContainsPoint(touch.Location)) {
                    pad.JoyInfoEx.dwButtons |= 0b0000_0000_0000_0000_0000_0000_0001_0000;
                    keyDic[touch.Id] =                         0b0000_0000_0000_0000_0000_0000_0001_0000;
                    continue;
                }
                
                if (button_start.BoundingBox.ContainsPoint(touch.Location)) {
                    pad.JoyInfoEx.dwButtons |= 0b0000_0000_0000_0000_0100_0000_0000_0000;
                    keyDic[touch.Id] =                         0b0000_0000_0000_0000_0100_0000_0000_0000;
                    continue;
                }
                
                if (button_continue.BoundingBox.ContainsPoint(touch.Location)) {
                    pad.JoyInfoEx.dwButtons |= 0b0000_0000_0000_0000_1000_0000_0000_0000;
                    keyDic[touch.Id] =                         0b0000_0000_0000_0000_1000_0000_0000_0000;
                    continue;
                }
            }
        }

        /// <summary>
        /// Works like TouchBegan, but first removes the bits this touch set before, so sliding from
        /// one button to another releases the first. A touch that slides off every sprite keeps its
        /// last bits until it ends.
        /// </summary>
        private void CCEventListener_TouchMoved(List<CCTouch> touchs, CCEvent touchEvent) {
            foreach (var touch in touchs) {
                if (button_stick.BoundingBox.ContainsPoint(touch.Location)) {
                    if (keyDic.ContainsKey(touch.Id)) {
                        // Clears only this touch's previous bits and leaves bits held by other
                        // fingers.
                        pad.JoyInfoEx.dwButtons &= ~keyDic[touch.Id];
                    }
                    int span = 5;
                    int centerY = 40;
                    uint btn = 0;
                    if (touch.Location.X < button_stick.Position.X - span) {
                        pad.JoyInfoEx.dwButtons |= 0b0100_0000_0000_0000_0000_0000_0000_0000;
                        btn |= 0b0100_0000_0000_0000_0000_0000_0000_0000;
                    }
                    if (touch.Location.X > button_stick.Position.X + span) {
                        pad.JoyInfoEx.dwButtons |= 0b0001_0000_0000_0000_0000_0000_0000_0000;
                        btn |= 0b0001_0000_0000_0000_0000_0000_0000_0000;
                    }
                    if (touch.Location.Y > (centerY + span * 3)) {
                        pad.JoyInfoEx.dwButtons |= 0b0000_1000_0000_0000_0000_0000_0000_0000;
                        btn |= 0b0000_1000_0000_0000_0000_0000_0000_0000;
                    }
                    if (touch.Location.Y < (centerY - span * 2)) {
                        pad.JoyInfoEx.dwButtons |= 0b0010_0000_0000_0000_0000_0000_0000_0000;
                        btn |= 0b0010_0000_0000_0000_0000_0000_0000_0000;
                    }
                    keyDic[touch.Id] = btn;
                    continue;
                }

                if (button_jump.BoundingBox.ContainsPoint(touch.Location)) {
                    if (keyDic.ContainsKey(touch.Id)) {
                        pad.JoyInfoEx.dwButtons &= ~keyDic[touch.Id];
                    }
                    pad.JoyInfoEx.dwButtons |= 0b0000_0000_0000_0000_0000_0000_0000_0010;
                    keyDic[touch.Id] = 0b0000_0000_0000_0000_0000_0000_0000_0010;
                    continue;
                }

                if (button_atack.BoundingBox.ContainsPoint(touch.Location)) {
                    if (keyDic.ContainsKey(touch.Id)) {
                        pad.JoyInfoEx.dwButtons &= ~keyDic[touch.Id];
                    }
                    pad.JoyInfoEx.dwButtons |= 0b0000_0000_0000_0000_0000_0000_0000_0100;
                    keyDic[touch.Id] =                         0b0000_0000_0000_0000_0000_0000_0000_0100;
                    continue;
                }

                if (button_sp1.BoundingBox.ContainsPoint(touch.Location)) {
                    if (keyDic.ContainsKey(touch.Id)) {
                        pad.JoyInfoEx.dwButtons &= ~keyDic[touch.Id];
                    }
                    pad.JoyInfoEx.dwButtons |= 0b0000_0000_0000_0000_0000_0000_0100_0000;
                    keyDic[touch.Id] =                         0b0000_0000_0000_0000_0000_0000_0100_0000;
                    continue;
                }

                if (button_sp2.BoundingBox.ContainsPoint(touch.Location)) {
                    if (keyDic.ContainsKey(touch.Id)) {
                        pad.JoyInfoEx.dwButtons &= ~keyDic[touch.Id];
                    }
                    pad.JoyInfoEx.dwButtons |= 0b0000_0000_0000_0000_0000_0000_0000_1000;
                    keyDic[touch.Id] =                         0b0000_0000_0000_0000_0000_0000_0000_1000;
                    continue;
                }

                if (button_pause.BoundingBox.ContainsPoint(touch.Location)) {
                    if (keyDic.ContainsKey(touch.Id)) {
                        pad.JoyInfoEx.dwButtons &= ~keyDic[touch.Id];
                    }
                    pad.JoyInfoEx.dwButtons |= 0b0000_0000_0000_0000_0000_0000_0001_0000;
                    keyDic[touch.Id] =                         0b0000_0000_0000_0000_0000_0000_0001_0000;
                    continue;
                }

                if (button_start.BoundingBox.ContainsPoint(touch.Location)) {
                    if (keyDic.ContainsKey(touch.Id)) {
                        pad.JoyInfoEx.dwButtons &= ~keyDic[touch.Id];
                    }
                    pad.JoyInfoEx.dwButtons |= 0b0000_0000_0000_0000_0100_0000_0000_0000;
                    keyDic[touch.Id] =                         0b0000_0000_0000_0000_0100_0000_0000_0000;
                    continue;
                }

                if (button_continue.BoundingBox.ContainsPoint(touch.Location)) {
                    if (keyDic.ContainsKey(touch.Id)) {
                        pad.JoyInfoEx.dwButtons &= ~keyDic[touch.Id];
                    }
                    pad.JoyInfoEx.dwButtons |= 0b0000_0000_0000_0000_1000_0000_0000_0000;
                    keyDic[touch.Id] =                         0b0000_0000_0000_0000_1000_0000_0000_0000;
                    continue;
                }
            }
        }

        /// <summary>
        /// Clears the bits recorded for each ending or cancelled touch. Its keyDic entry stays
        /// until a later TouchBegan or TouchMoved on a sprite replaces it.
        /// </summary>
        private void CCEventListener_TouchEnded(List<CCTouch> touchs, CCEvent touchEvent) {
            foreach (var touch in touchs) {
                if (keyDic.ContainsKey(touch.Id)) {
                    pad.JoyInfoEx.dwButtons &= ~keyDic[touch.Id];
                }
            }
        }
    }
}
