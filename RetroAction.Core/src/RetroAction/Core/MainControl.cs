/*
 * Runs the game as one shared controller: init prepares assets, the player and the title screen,
 * then each call to update reads the pad and advances the current scene, and draw renders that
 * scene into a 320x180 image that getImage returns. update masks all input while invalidKey counts
 * down, and it switches currentScene between title, dungeon, pause, npc, death and ending. In the
 * dungeon scene, move and damageCheck advance the sprites held in list_monster, list_monster_deth,
 * list_sprite and list_float. save and load move stage, gold, equipment ids, play time and best
 * time between these fields and SaveDataManager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RetroAction.Core.core;
using RetroAction.Core.sprite;
using RetroAction.Core.util;
using RetroAction.util;
using net.norletix.cross;

namespace RetroAction.Core
{
    /// <summary>
    /// プロジェクトのメイン制御クラス
    /// </summary>
    public class MainControl
    {
        public Random rnd = new Random();

        public int SCALE = 3;

        /// <summary>
        /// Locale override; when it is null, getLocale falls back to the current culture name.
        /// </summary>
        private static String locale;

        /// <summary>
        /// Single instance, created on demand by getControl and set back to null by Dispose.
        /// </summary>
        public static MainControl control;

        // 入力用クラス
        public CrossPad pad;

        // プレイヤークラス
        internal Player player;
        // モンスターの配列
        internal List<Monster> list_monster = new List<Monster>();
        /// <summary>
        /// Defeated monsters wait here until their spawn point is off screen; move then spawns a
        /// replacement from the map.
        /// </summary>
        internal List<Monster> list_monster_deth = new List<Monster>();
        /// <summary>
        /// Pickups and effects such as Coin, Heart, ItemGenerater and Particle. move handles them,
        /// and drawGameArea draws them after the player, so they appear on top of it.
        /// </summary>
        internal List<Sprite> list_sprite = new List<Sprite>();
        /// <summary>
        /// Float sprites are moved every dungeon frame and drawn first, behind the monsters and the
        /// player.
        /// </summary>
        internal List<Float> list_float = new List<Float>();

        // マップ管理クラス
        internal MapManager maps;

        // メニュー描画クラス
        private LeftMenu menu;

        // 各マップのイベント生成クラス
        private GameEventManager events;

        // メモリ削減のため装備のインスタンスをここで生成・保持しておく
        private EquipmentManager equips;

        // セーブデータ格納クラス
        private SaveData savedata;

        // 320 x 180 画面用
        private CrossImage img = CrossResourceLoader.createImage(SCREEN_WIDTH, SCREEN_HEIGHT);

        private CrossFont font20 = CrossResourceLoader.getFont(20, "Arial");
        private CrossFont font14 = CrossResourceLoader.getFont(14, "Arial");
        private CrossFont font10 = CrossResourceLoader.getFont(10, "Arial");
        /// <summary>
        /// Colour that fills the whole image at the start of every draw.
        /// </summary>
        private UInt32 backBrush = CrossColor.getColor(0, 32, 48);
        /// <summary>
        /// Scenes that update and draw switch on. loading is only the initial value, and init
        /// replaces it with title.
        /// </summary>
        private enum SCENE
        {
            loading = 0, title = 1, dungeon = 2, pause = 3, npc = 4, death = 5, ending = 6
        };

        /// <summary>
        /// Loaded when the instance is constructed, not in init, so they are available from the
        /// first draw.
        /// </summary>
        private CrossImage img_title = CrossResourceLoader.loadImage("etc/title.png");
        private CrossImage img_credit1 = CrossResourceLoader.loadImage("etc/credit1.png");
        private CrossImage img_credit2 = CrossResourceLoader.loadImage("etc/credit2.png");
        private SCENE currentScene = SCENE.loading;
        /// <summary>
        /// NPC whose dialog, shop menu or hospital menu is active while the scene is npc.
        /// </summary>
        private NPC currentNPC;
        /// <summary>
        /// When true, the camera stops following the player. Certain warp targets turn it on, and
        /// setStage turns it off.
        /// </summary>
        private Boolean fixedScreenMode = false;

        public const Int32 SCREEN_WIDTH = 320;
        public const Int32 SCREEN_HEIGHT = 180;
        /// <summary>
        /// Tile size in pixels. Map widths and heights are counted in tiles, so dividing a pixel
        /// position by TIP gives a tile index.
        /// </summary>
        public const Int32 TIP = 16;
        /// <summary>
        /// The left 80 pixels hold the menu and the right 240 hold the game area. draw shifts the
        /// origin by MENUAREA_WIDTH before drawing the game area.
        /// </summary>
        public const Int32 MENUAREA_WIDTH = 80;
        public const Int32 MENUAREA_HEIGHT = 180;
        public const Int32 GAMEAREA_WIDTH = 240;
        public const Int32 GAMEAREA_HEIGHT = 180;
        /// <summary>
        /// Fade-in length in frames. The fade alpha is fadeInCount*8, so 32 gives 256, which is
        /// clamped to 255: fully black on the first frame.
        /// </summary>
        public const Int32 FADEIN_MAX = 32;

        // フェードイン用
        public Int32 fadeInCount = 0;
        /// <summary>
        /// Frames spent in the death scene. It drives the darkening, shows GAME OVER after 128 and
        /// allows a restart after 400.
        /// </summary>
        private Int32 gameoverCount = 0;
        /// <summary>
        /// Frames spent in the ending scene; OK is ignored until it passes 300.
        /// </summary>
        private Int32 endingCount = 0;

        /// <summary>
        /// Countdown set to 600 when a Boss falls in fixed screen mode. The stage advances when the
        /// count reaches 1.
        /// </summary>
        private Int32 stageClearCount = 0;
        /// <summary>
        /// 0 selects the new game entry and 1 selects continue.
        /// </summary>
        private Int32 titleCursol = 0;
        /// <summary>
        /// While above zero, update masks every button and lowers this by one each frame.
        /// </summary>
        private Int32 invalidKey = 0;

        /// <summary>
        /// Zero-based stage index from 0 to 5, shown to the player as currentStage + 1.
        /// </summary>
        public Int32 currentStage = 0;

        /// <summary>
        /// Counted in update frames, and only in the dungeon, npc and death scenes, so pause, title
        /// and ending time is excluded.
        /// </summary>
        private Int64 playTime = 0;

        /// <summary>
        /// Fastest clearing playTime; 0 means no clear has been recorded yet.
        /// </summary>
        private Int64 bestTime = 0;

        // コンティニュー座標
        private Int32 continue_posx = 0;
        /// <summary>
        /// Checkpoint tile set by a chcontinue event. (0, 0) means none, so setStage keeps the
        /// stage's own start point.
        /// </summary>
        private Int32 continue_posy = 0;

        // オーバーレイメッセージ
        private String overlayMessage = "";

        // セーブ処理フレームカウンタ
        private Int32 savedCount = 0;

        /// <summary>
        /// Loaded once in init. img_hukidasi being non-null marks that this one-time loading has
        /// already happened.
        /// </summary>
        private CrossImage img_hukidasi;
        private CrossImage img_besttime;
        private CrossImage img_cleartime;
        private CrossImage img_continue;
        private CrossImage img_newgame;
        private CrossImage img_reset;
        private CrossImage img_saved;
        // オーバーレイメッセージのフレームカウンタ
        private Int32 overlayMessageCount = 0;

        // ゲームパッドのボタン押下判定用のロジック
        private Boolean gameStartPushed = false;
        /// <summary>
        /// Each Released flag becomes true once its button is seen up, and an action sets it false
        /// again. Holding a button therefore fires its action only once.
        /// </summary>
        private Boolean equipButtonReleased = true;
        private Boolean initButtonReleased = true;
        private Boolean okButtonReleased = true;
        private Boolean moveButtonReleased = true;
        private Boolean pauseButtonReleased = true;
        /// <summary>
        /// Consecutive frames that up has been held inside an event area.
        /// </summary>
        private Int32 eventarea_count = 0;
        /// <summary>
        /// Frames that OK has been held in the pause scene. drawPause shows it as a bar growing 2
        /// pixels per frame.
        /// </summary>
        private Int32 pause_count = 0;

        /// <summary>
        /// Private, so instances come only from getControl.
        /// </summary>
        private MainControl()
        {
        }

        /// <summary>
        /// Read by init when it first loads the game text file.
        /// </summary>
        public static void setLocale(String l)
        {
            locale = l;
        }

        /// <summary>
        /// Returns the override, or the current culture name (for example en-US). init uses it to
        /// pick the file gametext_&lt;locale&gt;.txt.
        /// </summary>
        public static String getLocale()
        {
            if (locale == null)
            {
                return CultureInfo.CurrentCulture.ToString();
            }
            return locale;
        }

        /// <summary>
        /// このメインコントロールのインスタンスを取得します。
        /// インスタンスが無い場合はインスタンスを生成します。
        /// </summary>
        public static MainControl getControl()
        {
            // If the constructor throws, the exception is discarded and control stays null, so
            // callers can receive null.
            if (control == null)
            {
                try
                {
                    control = new MainControl();
                }
                catch (Exception)
                {
                }
            }
            return control;
        }

        /// <summary>
        /// 　現在表示している画像を取得したい場合に使用する
        /// </summary>
        public CrossImage getImage()
        {
            return img;
        }

        // コンソールにシステム情報を表示するメソッド
        private void printInfo()
        {
        }

        /// <summary>
        /// ゲーム起動時に１回だけ実行される初期化メソッド
        /// </summary>
        public void init()
        {
            printInfo();
            // Images, text and static sprite data load only on the first init. Later calls, such
            // as the return to title, skip this block.
            if (img_hukidasi == null)
            {
                img_hukidasi = CrossResourceLoader.loadImage("etc/hukidasi.png");
                img_besttime = CrossResourceLoader.loadImage("etc/besttime.png");
                img_cleartime = CrossResourceLoader.loadImage("etc/cleartime.png");
                img_continue = CrossResourceLoader.loadImage("etc/continue.png");
                img_newgame = CrossResourceLoader.loadImage("etc/newgame.png");
                img_reset = CrossResourceLoader.loadImage("etc/reset.png");
                img_saved = CrossResourceLoader.loadImage("etc/saved.png");
                // Falls back to the English text file when no file for the current locale loads.
                if (!Setting.load("gametext_" + getLocale() + ".txt"))
                {
                    Setting.load("gametext_en-US.txt");
                }
                Coin.init();
                Float.init();
                Heart.init();
                DrawingUtility.init();
                NPC.init();
            }
            if (pad == null)
            {
                pad = CrossResourceLoader.getPad();
            }
            if (equips == null)
            {
                equips = new EquipmentManager();
            }
            // The player starts at (10, 18) with item ids 1, 11, 21 and 31. An item's slot is id /
            // 10, so these are the base items for slots 0 to 3.
            if (player == null)
            {
                Int32 baseid = 1;
                player = new Player(10, 18);
                player.equips[0] = equips.getItem(baseid + 0);
                player.equips[1] = equips.getItem(baseid + 10);
                player.equips[2] = equips.getItem(baseid + 20);
                player.equips[3] = equips.getItem(baseid + 30);
            }
            if (maps == null)
            {
                maps = new MapManager();
            }
            if (menu == null)
            {
                menu = new LeftMenu();
            }
            if (events == null)
            {
                events = new GameEventManager();
            }
            // On the first init the save file is read, which replaces the stage, gold, equipment
            // and times that were just set up.
            if (savedata == null)
            {
                load();
            }
            SoundManager.init();
            // Runs on every init, so returning to the title restores full health and clears any
            // pending stage clear and checkpoint.
            player.hp = player.maxhp;
            stageClearCount = 0;
            maps.initSprite();

            continue_posx = 0;
            continue_posy = 0;

            currentScene = SCENE.title;
            // The cursor starts on continue when play time shows a game in progress, and on new
            // game otherwise.
            if (playTime > 0)
            {
                titleCursol = 1;
            }
            else
            {
                titleCursol = 0;
            }
            gameStartPushed = false;
        }

        /// <summary>
        /// Clears the static instance so the next getControl builds a fresh one; the references are
        /// dropped after that.
        /// </summary>
        public void Dispose()
        {
            MainControl.control = null;

            SoundManager.Dispose();

            pad = null;

            equips = null;
            player = null;
            maps = null;
            menu = null;
            events = null;
            savedata = null;
        }

        /// <summary>
        /// New game: back to stage 0 with the base equipment, no gold and zero play time. bestTime
        /// is kept.
        /// </summary>
        private void reset()
        {
            currentStage = 0;
            Int32 baseid = 1;
            player.equips[0] = equips.getItem(baseid + 0);
            player.equips[1] = equips.getItem(baseid + 10);
            player.equips[2] = equips.getItem(baseid + 20);
            player.equips[3] = equips.getItem(baseid + 30);
            player.gold = 0;
            playTime = 0;
        }

        /// <summary>
        /// Equipment is stored by item id, and load turns the ids back into items. savedCount 120
        /// keeps the saved icon on screen for that many frames.
        /// </summary>
        private void save()
        {
            // 最終プレイ時間とベストタイムをセーブデータに格納
            savedata.playTime = playTime;
            savedata.bestTime = bestTime;
            savedata.currentStage = currentStage;
            savedata.gold = player.gold;
            savedata.equip_sword = player.equips[0].id;
            savedata.equip_shield = player.equips[1].id;
            savedata.equip_armor = player.equips[2].id;
            savedata.equip_boots = player.equips[3].id;
            SaveDataManager.save(savedata);
            savedCount = 120;
        }

        /// <summary>
        /// player and equips must exist first, because this writes gold and looks up each piece of
        /// equipment by its stored id.
        /// </summary>
        private void load()
        {
            savedata = SaveDataManager.load();
            playTime = savedata.playTime;
            bestTime = savedata.bestTime;
            currentStage = savedata.currentStage;
            player.gold = savedata.gold;
            player.equips[0] = equips.getItem(savedata.equip_sword);
            player.equips[1] = equips.getItem(savedata.equip_shield);
            player.equips[2] = equips.getItem(savedata.equip_armor);
            player.equips[3] = equips.getItem(savedata.equip_boots);
        }

        /// <summary>
        /// Settings may change only on the title screen or the pause screen.
        /// </summary>
        public Boolean canSetting()
        {
            return currentScene == SCENE.title || currentScene == SCENE.pause;
        }

        public static void setKeySwap(Boolean swap)
        {
            Player.setKeySwap(swap);
        }

        /// <summary>
        /// init first resets everything to the title state, then the scene is forced to dungeon.
        /// The modulo wraps stage 5 back to 0.
        /// </summary>
        public void nextStage()
        {
            init();
            currentScene = SCENE.dungeon;
            setStage((currentStage + 1) % 6, true);
        }

        /// <summary>
        /// Does nothing when num is already the current stage, unless force is set.
        /// </summary>
        public void setStage(Int32 num, Boolean force = false)
        {
            if (currentStage != num || force)
            {
                SoundManager.initBGM();
                SoundManager.initSE();
                System.GC.Collect();

                currentStage = num;
                maps.setCurrentMap(num, force);
                // Places the player using the stage's event at (0, 0) with type 0, then moves the
                // player to the checkpoint if one is set.
                GameEventManager.warp(events.getGameEvent(this, currentStage, 0, 0, 0));
                if (continue_posx != 0 || continue_posy != 0)
                {
                    GameEventManager.warp(player, currentStage, continue_posx, continue_posy);
                }
                fixedScreenMode = false;
                setOverlayMessage("STAGE " + (currentStage + 1));
                fadeInCount = FADEIN_MAX;
                // The player faces forward within 160 pixels of the left edge and backward within
                // 160 of the right edge. On a narrow map where both hold, the right-edge test runs
                // last and wins.
                if (player.posx < 160)
                {
                    player.isFrontward = true;
                }
                if (player.posx > maps.getCurrentMap().width * TIP - 160)
                {
                    player.isFrontward = false;
                }
                // Max HP grows by 10 per stage and is capped at 100: stage 0 gives 50, stage 2
                // gives 70 and stage 5 gives 100.
                player.maxhp = Math.Min(100, 50 + currentStage * 10);
                player.hp = player.maxhp;
                gameoverCount = 0;

            }
        }

        /// <summary>
        /// length is in frames and is counted down only in the dungeon scene; the message is drawn
        /// while the count is above zero.
        /// </summary>
        public void setOverlayMessage(String message, Int32 length = 150)
        {
            overlayMessage = message;
            overlayMessageCount = length;
        }

        /// <summary>
        /// pc上では33ミリ秒間隔で呼び出されるメソッド
        /// </summary>
        public void update()
        {
            // Counts down the saved icon in every scene, before input is read.
            if (savedCount > 0)
            {
                --savedCount;
            }
            // The pad is polled once per frame, and the locals below are the logical buttons that
            // the scene code uses.
            pad.Update();
            Boolean initKey = pad.ButtonTriangle;
            Boolean equip = pad.ButtonL2;
            Boolean pause = pad.ButtonPANEL || pad.ButtonL1;
            Boolean ok = pad.ButtonSquare || pad.ButtonCircle || pad.ButtonCross;
            // Stick up is negative Y. A deflection past half counts as a press in either
            // direction.
            Boolean up = pad.ButtonUP || pad.LeftStickY < -0.5f;
            Boolean down = pad.ButtonDOWN || pad.LeftStickY > 0.5f;
            Boolean selectTop = pad.Button15;
            Boolean selectBottom = pad.Button16;
            if (invalidKey > 0)
            {
                // セーブ直後に入力があると誤操作となることを防ぐ
                --invalidKey;
                equip = false;
                initKey = false;
                pause = false;
                ok = false;
                up = false;
                down = false;
                selectTop = false;
                selectBottom = false;
            }
            // Release flags are refreshed from the masked inputs, so masked frames count as
            // released.
            initButtonReleased = initButtonReleased || initKey == false;
            equipButtonReleased = equipButtonReleased || equip == false;
            pauseButtonReleased = pauseButtonReleased || pause == false;
            okButtonReleased = okButtonReleased || ok == false;
            // Vertical movement counts as released only when neither up nor down is held.
            moveButtonReleased = moveButtonReleased || up == false && down == false;

            if (currentScene == SCENE.title)
            {
                // Button15 and Button16 select an entry directly and request the start in the same
                // frame.
                if (selectTop)
                {
                    titleCursol = 0;
                    gameStartPushed = true;
                }
                else if (selectBottom)
                {
                    titleCursol = 1;
                    gameStartPushed = true;
                }
                else if (moveButtonReleased && up)
                {
                    moveButtonReleased = false;
                    titleCursol = (titleCursol + 1) % 2;
                }
                else if (moveButtonReleased && down)
                {
                    moveButtonReleased = false;
                    titleCursol = (titleCursol + 1) % 2;
                }
                else if (okButtonReleased && ok)
                {
                    okButtonReleased = false;
                    gameStartPushed = true;
                }
                else if (gameStartPushed && !ok && !selectTop && !selectBottom)
                {
                    // 各操作押し戻し後、ゲームスタート
                    if (titleCursol == 0)
                    {
                        // ニューゲーム
                        reset();
                    }
                    else
                    {
                        // 続きから始める
                        load();
                    }
                    // Forced, so the stage reloads even when currentStage already matches.
                    setStage(currentStage, true);
                    currentScene = SCENE.dungeon;
                }
            }
            else if (currentScene == SCENE.ending)
            {
                endingCount++;
                if (endingCount > 300 && okButtonReleased && ok)
                {
                    // ゲームクリア画面から10秒(30FPS)経過後にボタン操作でタイトル画面へ
                    okButtonReleased = false;
                    // init returns to the title. 60 masked frames stop the same press from
                    // selecting an entry there.
                    init();
                    invalidKey = 60;

                    // GameDelegate.ShowAd is called when leaving the ending, when restarting after
                    // death and when pausing.
                    GameDelegate.ShowAd();
                }
            }
            else if (currentScene == SCENE.death)
            {
                gameoverCount++;
                // A restart needs more than 400 frames on this screen plus a fresh OK press.
                if (gameoverCount > 400 && okButtonReleased && ok)
                {
                    // ゲームオーバー画面から400フレーム(30FPS)経過後にボタン操作でステージを再開
                    okButtonReleased = false;
                    currentScene = SCENE.dungeon;
                    setStage(currentStage, true);
                    // setStage has just set fadeInCount to 32; it is lowered to 31 here. save
                    // stores the stage, so continuing resumes at this stage.
                    fadeInCount--;
                    save();

                    GameDelegate.ShowAd();
                }
                // Play time keeps running on the game over screen.
                playTime++;
            }
            else if (currentScene == SCENE.pause)
            {
                // ポーズメニューからゲーム画面への戻る
                if (pauseButtonReleased && pause)
                {
                    pauseButtonReleased = false;
                    currentScene = SCENE.dungeon;
                }
                else if (ok)
                {
                    // OKボタン長押し（３秒）で、タイトル画面へ戻る
                    pause_count++;
                    // Fires only at exactly 90 held frames, so holding longer does not repeat the
                    // return to title.
                    if (pause_count == 90)
                    {
                        SoundManager.stopBGM();
                        init();
                        invalidKey = 60;
                    }
                }
                else
                {
                    // Letting go of OK resets the hold count.
                    pause_count = 0;
                }
            }
            else if (currentScene == SCENE.dungeon)
            {
                // マップデータ上でスプライトの移動
                move();
                // マップデータ上でスプライト間の衝突判定
                damageCheck();

                // マップデータのイベント発生判定
                if (maps.isEventArea())
                {
                    // Reads the pad directly rather than the masked locals.
                    if (pad.ButtonUP || pad.LeftStickY < -0.5f)
                    {
                        // プレイヤーが建物入り口で上入力を続けているかの判定
                        eventarea_count++;
                        // Needs more than 6 consecutive frames of up with the player on the ground
                        // (jumpcount 0).
                        if (eventarea_count > 6 && player.jumpcount == 0)
                        {
                            SoundManager.playSE("se9");
                            // プレイヤー位置に合わせてイベントジェネレーターからイベント情報を取得
                            GameEvent gameEvent = events.getGameEvent(this, currentStage, (Int32)player.posx / TIP, (Int32)player.posy / TIP, 0);

                            // A missing event opens an error dialog instead of leaving the scene
                            // unchanged.
                            if (gameEvent == null)
                            {
                                currentNPC = new NPC(this, 0, "exception occured!:undefined event executed!");
                                currentScene = SCENE.npc;
                            }
                            else if (gameEvent.event_type == 0)
                            {
                                // NPC会話イベント発生
                                currentNPC = new NPC(this, gameEvent.event_param1, gameEvent.event_message);
                                currentScene = SCENE.npc;
                            }
                            else if (gameEvent.event_type == GameEvent.EVENT_TYPE.shop)
                            {
                                // ショップイベント発生
                                Equipment item1 = equips.getItem(gameEvent.event_param2);
                                Equipment item2 = equips.getItem(gameEvent.event_param3);
                                // An item's slot is id / 10; for example id 23 is compared against
                                // equips[2].
                                if (!item1.stronger(player.equips[item1.id / 10]))
                                {
                                    // 現在より性能が低い場合は表示を品切れにする
                                    item1 = equips.getItem(0);
                                }
                                if (!item2.stronger(player.equips[item2.id / 10]))
                                {
                                    // 現在より性能が低い場合は表示を品切れにする
                                    item2 = equips.getItem(0);
                                }
                                currentNPC = new NPC(this, gameEvent.event_param1, gameEvent.event_message, item1, item2);
                                currentScene = SCENE.npc;
                            }
                            else if (gameEvent.event_type == GameEvent.EVENT_TYPE.hospital)
                            {
                                // 病院イベント発生
                                currentNPC = new NPC(this, gameEvent.event_param1, gameEvent.event_message, null, null, gameEvent.event_param2, gameEvent.event_param3);
                                currentScene = SCENE.npc;
                            }
                            else if (gameEvent.event_type == GameEvent.EVENT_TYPE.warp)
                            {
                                // ワープイベント発生
                                GameEventManager.warp(gameEvent);
                                // Warps to (3, 8) or (5, 8) turn on fixed screen mode, in which
                                // defeating a Boss starts the stage clear.
                                if (gameEvent.event_param2 == 3 && gameEvent.event_param3 == 8)
                                {
                                    // ワープポイントが座標に一致した場合は画面固定モード
                                    fixedScreenMode = true;
                                }
                                if (gameEvent.event_param2 == 5 && gameEvent.event_param3 == 8)
                                {
                                    // ワープポイントが座標に一致した場合は画面固定モード
                                    fixedScreenMode = true;
                                }
                                fadeInCount = FADEIN_MAX;
                            }
                            else if (gameEvent.event_type == GameEvent.EVENT_TYPE.chcontinue)
                            {
                                // チェックポイントイベント発生
                                continue_posx = gameEvent.event_param2;
                                continue_posy = gameEvent.event_param3;

                                // マップ座標から会話文を取得
                                GameEvent ge = events.getGameEvent(this, currentStage, (Int32)player.posx / TIP, (Int32)player.posy / TIP, 1);
                                currentNPC = new NPC(this, ge.event_param1, ge.event_message);
                                currentScene = SCENE.npc;
                            }
                            // Reset after any event, so continuing to hold up does not trigger it
                            // again at once.
                            eventarea_count = 0;
                        }
                    }
                    else
                    {
                        eventarea_count = 0;
                    }
                }
                // Uses raw pad input and updates the latch inside the condition. The press that
                // opens pause is consumed, so the pause scene does not close on that same press.
                Boolean pausePushed = pad.ButtonPANEL || pad.ButtonL1;
                if ((pauseButtonReleased = pauseButtonReleased || pausePushed == false) && pausePushed)
                {
                    pauseButtonReleased = false;
                    currentScene = SCENE.pause;
                    SoundManager.playSE("se12");
                    pause_count = 0;

                    GameDelegate.ShowAd();
                }

                // フレームカウンタに依存したオーバーレイメッセージ
                if (overlayMessageCount > 0)
                {
                    overlayMessageCount--;
                }

                // フレームカウンタに依存したステージクリア処理
                if (stageClearCount > 0)
                {
                    stageClearCount--;
                    if (stageClearCount == 1)
                    {
                        // The checkpoint is cleared so the next stage starts at its own entry
                        // point.
                        continue_posx = 0;
                        continue_posy = 0;
                        if (currentStage < 5)
                        {
                            // 次ステージデータ設定
                            setStage(currentStage + 1);
                            save();
                        }
                        else
                        {
                            // 終了処理
                            GameEvent ee = events.getGameEvent(this, currentStage, 0, 0, 1);
                            // The ending flag makes the dialog switch to the ending scene once it
                            // finishes.
                            currentNPC = new NPC(this, ee.event_param1, ee.event_message, null, null, 0, 0, true);
                            currentScene = SCENE.npc;

                            SoundManager.playBGM("bgm11");
                            invalidKey = 30;
                        }
                    }
                }

                // フレームカウンタに依存したステージ開始時のフェードイン
                if (fadeInCount > 0)
                {
                    fadeInCount--;
                }
                playTime++;
            }
            else if (currentScene == SCENE.npc)
            {
                // OK applies the choice on a shop or hospital menu; otherwise it advances the
                // dialog.
                if (okButtonReleased && ok)
                {
                    // 会話文の先送り判定
                    okButtonReleased = false;
                    if (currentNPC.hasCursol)
                    {
                        if (currentNPC.isShop())
                        {
                            // buy returns null when nothing is bought. A purchase replaces the
                            // item in slot id / 10.
                            Equipment equip2 = currentNPC.buy();
                            if (equip2 != null)
                            {
                                // ショップでの買い物
                                SoundManager.playSE("se10");
                                player.equips[equip2.id / 10] = equip2;
                            }
                        }
                        else
                        {
                            // cure returns 1 for +10 HP capped at max and 2 for a full heal; any
                            // other value changes nothing.
                            Int32 ret = currentNPC.cure();
                            if (ret == 1)
                            {
                                // 病院での回復
                                player.hp = Math.Min(player.hp + 10, player.maxhp);
                                SoundManager.playSE("se13");
                            }
                            else if (ret == 2)
                            {
                                // 病院での完全回復
                                player.hp = player.maxhp;
                                SoundManager.playSE("se13");
                            }
                        }
                        currentNPC.hasCursol = false;
                    }
                    else if (!currentNPC.next())
                    {
                        // 会話終了したらダンジョンへ戻る
                        if (currentNPC.ending)
                        {
                            endingCount = 0;
                            currentScene = SCENE.ending;
                            player.sword.buttonReleased = false;
                            // A finished ending dialog records bestTime when it is the first clear
                            // or a faster one, then saves.
                            if (bestTime == 0 || playTime < bestTime)
                            {
                                bestTime = playTime;
                            }
                            save();
                        }
                        else
                        {
                            currentScene = SCENE.dungeon;
                            player.sword.buttonReleased = false;
                        }
                        System.GC.Collect();
                    }
                }
                else if (moveButtonReleased)
                {
                    if (up)
                    {
                        // ショップやNPCとの会話で「はい」「いいえ」の選択判定
                        if (currentNPC != null && currentNPC.hasCursol)
                        {
                            // Moves the cursor back one of three positions with wrap: 0 goes to 2,
                            // and 2 goes to 1.
                            currentNPC.cursol = (currentNPC.cursol + 2) % 3;
                            moveButtonReleased = false;
                        }
                    }
                    else if (down)
                    {
                        if (currentNPC != null && currentNPC.hasCursol)
                        {
                            // Moves forward with wrap: 2 goes to 0.
                            currentNPC.cursol = (currentNPC.cursol + 1) % 3;
                            moveButtonReleased = false;
                        }
                    }
                }
                playTime++;
            }
        }

        /// <summary>
        /// 現在のシーンに応じて画面を描画するメソッド
        /// </summary>
        /// <param name="frameControler"></param>
        public void draw(FrameControler frameControler)
        {
            CrossImage g = img;

            // The whole 320x180 image is cleared before the scene is drawn.
            g.FillRectangle(backBrush, 0, 0, img.Width, img.Height);
            if (currentScene == SCENE.loading)
            {
                // During loading, input stays masked for 30 frames after the last loading draw.
                invalidKey = 30;
                drawLoading(g);
            }
            else if (currentScene == SCENE.title)
            {
                // タイトル絵表示で、特定ステージのマップを表示する。
                Map currentMap = maps.getMap((Int32)(((frameControler.getFrameCount() >> 8) % 4)));
                // Scrolls sideways and wraps around; for a 100-tile map the range is 1600 - 320 =
                // 1280 pixels.
                Int32 posx = (Int32)(frameControler.getFrameCount() % (currentMap.width * TIP - SCREEN_WIDTH));
                Int32 posy = 1200;
                maps.drawBackGround(g, posx, posy, frameControler.getFrameCount(), currentMap, true);
                drawTitle(g, frameControler.getFrameCount());
            }
            else if (currentScene == SCENE.ending)
            {
                // エンディング絵
                drawEnding(g);
            }
            else if (currentScene == SCENE.death)
            {
                // Shifts drawing by the 80 pixel menu width so the game area lands at x 80 to 319,
                // then shifts back before drawing the menu.
                g.TranslateTransform(MainControl.MENUAREA_WIDTH, 0);
                drawGameArea(g, frameControler.getFrameCount());
                if (gameoverCount > 128)
                {   // ゲームオーバー映像表示
                    drawGameOver(g);
                }
                g.TranslateTransform(-MainControl.MENUAREA_WIDTH, 0);
                menu.draw(g, frameControler.getFrameCount(), frameControler.getDrawFPS(), playTime);
            }
            else if (currentScene == SCENE.pause)
            {
                g.TranslateTransform(MainControl.MENUAREA_WIDTH, 0);
                drawGameArea(g, frameControler.getFrameCount());
                drawPause(g);
                g.TranslateTransform(-MainControl.MENUAREA_WIDTH, 0);
                menu.draw(g, frameControler.getFrameCount(), frameControler.getDrawFPS(), playTime);
            }
            else if (currentScene == SCENE.dungeon)
            {
                g.TranslateTransform(MainControl.MENUAREA_WIDTH, 0);
                drawGameArea(g, frameControler.getFrameCount());
                g.TranslateTransform(-MainControl.MENUAREA_WIDTH, 0);
                menu.draw(g, frameControler.getFrameCount(), frameControler.getDrawFPS(), playTime);
            }
            else if (currentScene == SCENE.npc)
            {
                g.TranslateTransform(MainControl.MENUAREA_WIDTH, 0);
                drawGameArea(g, frameControler.getFrameCount());
                currentNPC.draw(g, frameControler.getFrameCount());

                g.TranslateTransform(-MainControl.MENUAREA_WIDTH, 0);
                menu.draw(g, frameControler.getFrameCount(), frameControler.getDrawFPS(), playTime);

            }
            // セーブ完了表示
            if (this.savedCount > 0)
            {
                // The saved icon sits 4 pixels in from the right edge, at y 24.
                g.DrawImage(img_saved, SCREEN_WIDTH - img_saved.Width - 4, 24);
            }
        }

        /// <summary>
        /// Moves the player, then the monsters, then handles respawns, sprites and floats. Each
        /// list is walked through a ToArray copy, so items can be removed inside the loop.
        /// </summary>
        private void move()
        {

            player.move();
            // モンスター移動
            foreach (Sprite sp in list_monster.ToArray())
            {
                // Off-screen monsters do not move. Off-screen Bullet3 and Bullet4 are removed.
                if (sp.onScreen())
                {
                    sp.move();
                }
                else
                {
                    if (sp is Bullet3 || sp is Bullet4)
                    {
                        list_monster.Remove(sp as Monster);
                    }
                }
            }
            // 画面上から消えたモンスターの管理
            foreach (Monster monster in list_monster_deth.ToArray())
            {
                // A defeated monster respawns once its original spawn point is off screen. The
                // replacement comes from the map object at that tile ([y, x] order) and carries
                // half the gold.
                if (monster.onScreenInitPos() == false)
                {
                    list_monster_deth.Remove(monster);

                    Int32 mapObj = maps.getCurrentMap().obj[monster.setposy, monster.setposx];
                    Monster newMonster = maps.generateMonster(mapObj);
                    if (newMonster != null)
                    {
                        newMonster.setSetPosition(monster.setposx, monster.setposy);
                        list_monster.Add(newMonster);
                        newMonster.gold = newMonster.gold / 2;
                    }
                }
            }

            // When there are more than 100 sprites, the first 10 Particles met this frame are
            // removed to thin them out.
            Int32 st = list_sprite.Count > 100 ? 10 : 0;

            foreach (Sprite sp in list_sprite.ToArray())
            {
                sp.move();
                if (sp.lost_rest_time <= 0)
                {
                    list_sprite.Remove(sp);
                }
                // Coins use a widened hit test against the player. Hearts heal the player, capped
                // at maxhp.
                if (sp is Coin && sp.spCollisionCheck(player, 0, 0, 6, 2))
                {
                    player.gold += sp.gold;
                    list_sprite.Remove(sp);
                    SoundManager.playSE("se2");
                }
                else if (sp is Heart && sp.spCollisionCheck(player, 0, 0, 0, 0))
                {
                    player.hp += sp.hp;
                    if (player.hp > player.maxhp)
                    {
                        player.hp = player.maxhp;
                    }
                    list_sprite.Remove(sp);
                    SoundManager.playSE("se7");
                }
                else if (sp is ItemGenerater)
                {
                    ItemGenerater ig = sp as ItemGenerater;
                    ig.damagedCheck();
                }
                else if (sp is Particle)
                {
                    if (st-- > 0)
                    {
                        list_sprite.Remove(sp);
                    }
                }
            }

            foreach (Float @float in list_float.ToArray())
            {
                @float.move();
            }
        }

        /// <summary>
        /// キャラクターのあたり判定を行う処理
        /// </summary>
        private void damageCheck()
        {
            // Player damage is checked first. atackReaction is cleared before the monster checks
            // and read after them.
            player.damagedCheck();
            player.atackReaction = false;
            foreach (Monster monster in list_monster.ToArray())
            {
                monster.damagedCheck();
                if (monster.hp <= 0)
                {
                    // Dead monsters move to list_monster_deth so move can respawn them later.
                    list_monster.Remove(monster);
                    list_monster_deth.Add(monster);

                    if (fixedScreenMode && monster is Boss)
                    {
                        // 画面固定モードで、かつボスを倒したときはステージクリア処理を行う
                        SoundManager.stopBGM();
                        SoundManager.playBGM("bgm3");
                        stageClearCount = 600;
                    }
                }
            }
            if (player.atackReaction)
            {
                // Knockback of 12 in the air or 10 on the ground, pushed opposite to the facing
                // direction.
                Int32 adddx = player.jumpcount > 0 ? 12 : 10;
                player.inertial_count += player.isFrontward ? -adddx : adddx;
            }

            // Death is checked after all hits; gameoverCount restarts so the death timing begins
            // at 0.
            if (player.hp <= 0)
            {
                gameoverCount = 0;
                currentScene = SCENE.death;
                SoundManager.stopBGM();
                SoundManager.playBGM("bgm6");
            }

        }

        /// <summary>
        /// Works out the camera, then draws the background, floats, monsters, player and sprites in
        /// that order, so later layers are on top.
        /// </summary>
        private void drawGameArea(CrossImage g, Int64 frameCount)
        {
            Int32 posx = 0;
            Int32 posy = 0;
            if (!fixedScreenMode)
            {
                Map currentMap = maps.getCurrentMap();
                // The camera centres on the player and is clamped to the map. For example a
                // 50-tile map is 800 px wide, so a player at x 750 gives 630, which is clamped to
                // 800 - 240 - 1 = 559.
                posx = Math.Max((Int32)player.posx - GAMEAREA_WIDTH / 2, 0);
                // The vertical target is raised by TIP + 1 pixels and clamped at 0.
                posy = Math.Max((Int32)player.posy - GAMEAREA_HEIGHT / 2 - MainControl.TIP - 1, 0);
                if (posx + GAMEAREA_WIDTH > TIP * currentMap.width - 1)
                {
                    posx = TIP * currentMap.width - GAMEAREA_WIDTH - 1;
                }
                if (posy + GAMEAREA_HEIGHT > TIP * currentMap.height - 1)
                {
                    posy = TIP * currentMap.height - GAMEAREA_HEIGHT - 1;
                }
            }
            // In fixed mode the view stays at y 0, and x is 0, or one tile in for maps wider than
            // 15 tiles.
            if (fixedScreenMode && maps.getCurrentMap().width > 15)
            {
                posx = MainControl.TIP;
            }
            maps.drawBackGround(g, posx, posy, frameCount, null, false);
            foreach (Sprite sp in list_float.ToArray())
            {
                if (sp.onScreen())
                {
                    sp.draw(g, posx, posy, frameCount);
                }
            }
            foreach (Monster sp in list_monster.ToArray())
            {
                if (sp.onScreen())
                {
                    sp.draw(g, posx, posy, frameCount);
                }
            }
            player.draw(g, posx, posy, frameCount);
            foreach (Sprite sp in list_sprite.ToArray())
            {
                if (sp.onScreen())
                {
                    sp.draw(g, posx, posy, frameCount);
                }
            }

            if (currentScene == SCENE.dungeon && maps.isEventArea())
            {	// イベント発生地域の吹き出し
                // The speech bubble is drawn 42 pixels above the player to mark an event spot.
                g.DrawImage(img_hukidasi, (Int32)(this.player.posx - posx - img_hukidasi.Width / 2), (Int32)(this.player.posy - posy - 42));
            }

            if (currentScene == SCENE.dungeon && overlayMessageCount > 0)
            {
                drawBorderString(g, font20, overlayMessage, MainControl.GAMEAREA_WIDTH / 2, MainControl.GAMEAREA_HEIGHT / 4);
            }
            // Stage-clear darkening takes priority over fade-in, and fade-in over game over. The
            // alpha is 255 - 2*count, so 127 gives 1 and 2 gives 251.
            if (stageClearCount > 0 && stageClearCount < 128)
            {
                g.FillRectangle(CrossColor.getColor(0, 0, 0, 255 - stageClearCount * 2), 0, 0, GAMEAREA_WIDTH, GAMEAREA_HEIGHT);
                // LIFE UP appears only while maxhp is below its cap of 100.
                if (player.maxhp < 100)
                {
                    // ステージクリア表示
                    drawBorderString(g, font20, "LIFE UP!", MainControl.GAMEAREA_WIDTH / 2, GAMEAREA_HEIGHT / 4);
                }
            }
            else if (fadeInCount > 0)
            {
                // Alpha falls by 8 per frame from 255.
                g.FillRectangle(CrossColor.getColor(0, 0, 0, Math.Min(255, fadeInCount * 8)), 0, 0, GAMEAREA_WIDTH, GAMEAREA_HEIGHT);
            }
            else if (gameoverCount > 0)
            {
                // Game over darkens to alpha 127 over 128 frames, then holds at 128.
                if (gameoverCount < 128)
                {
                    // ゲームオーバーの演出
                    g.FillRectangle(CrossColor.getColor(0, 0, 0, gameoverCount), 0, 0, GAMEAREA_WIDTH, GAMEAREA_HEIGHT);
                }
                else
                {
                    g.FillRectangle(CrossColor.getColor(0, 0, 0, 128), 0, 0, GAMEAREA_WIDTH, GAMEAREA_HEIGHT);
                }
            }
        }

        private void drawLoading(CrossImage g)
        {
            g.DrawString("Now Loading...", font20, CrossColor.getColor(255, 255, 255), SCREEN_WIDTH / 2, SCREEN_HEIGHT / 2);
            Int32 imgy = 152;
            g.DrawImage(img_credit1, SCREEN_WIDTH / 2 - img_credit1.Width / 2, imgy);
            g.DrawImage(img_credit2, SCREEN_WIDTH / 2 - img_credit2.Width / 2, imgy + 14);
        }
        private void drawPause(CrossImage g)
        {
            g.FillRectangle(CrossColor.getColor(0, 0, 0, 128), 0, 0, GAMEAREA_WIDTH, GAMEAREA_HEIGHT);
            drawBorderString(g, font20, "PAUSE", GAMEAREA_WIDTH / 2, GAMEAREA_HEIGHT / 4);
            g.DrawImage(img_reset, GAMEAREA_WIDTH / 2 - img_reset.Width / 2, 126);
            // The hold bar grows 2 pixels per held frame and reaches 180 pixels at the 90-frame
            // return to title.
            g.FillRectangle(CrossColor.getColor(255, 255, 0), 30, 138, pause_count * 2, 8);
        }
        private void drawGameOver(CrossImage g)
        {
            drawBorderString(g, font20, "GAME OVER", GAMEAREA_WIDTH / 2, GAMEAREA_HEIGHT / 4);
        }

        /// <summary>
        /// Draws the text in black at six 1-pixel offsets to form an outline, then in white on top.
        /// </summary>
        private void drawBorderString(CrossImage g, CrossFont f, String st, Int32 sposx = GAMEAREA_WIDTH / 2, Int32 sposy = GAMEAREA_HEIGHT / 4)
        {
            g.DrawString(st, f, CrossColor.getColor(0, 0, 0), sposx - 1, sposy - 1);
            g.DrawString(st, f, CrossColor.getColor(0, 0, 0), sposx - 1, sposy + 1);
            g.DrawString(st, f, CrossColor.getColor(0, 0, 0), sposx + 1, sposy - 1);
            g.DrawString(st, f, CrossColor.getColor(0, 0, 0), sposx + 1, sposy + 1);
            g.DrawString(st, f, CrossColor.getColor(0, 0, 0), sposx - 1, sposy);
            g.DrawString(st, f, CrossColor.getColor(0, 0, 0), sposx + 1, sposy);
            g.DrawString(st, f, CrossColor.getColor(255, 255, 255), sposx, sposy);
        }

        private void drawTitle(CrossImage g, Int64 fcount)
        {
            g.DrawImage(img_title, SCREEN_WIDTH / 2 - img_title.Width / 2, 8
                    , img_title.Width, img_title.Height
                    , 0, 0, img_title.Width, img_title.Height);

            // pcy is 86, so the highlight row is at y 78 for new game and y 100 for continue, 22
            // pixels apart like the two labels.
            Int32 pcy = SCREEN_HEIGHT / 2 - 4;
            g.FillRectangle(CrossColor.getColor(200, 200, 0, 128), 110, pcy + titleCursol * 22 - 8, 102, 15);
            g.DrawImage(img_newgame, SCREEN_WIDTH / 2 - img_newgame.Width / 2, pcy - 10);
            g.DrawImage(img_continue, SCREEN_WIDTH / 2 - img_continue.Width / 2, pcy + 22 - 10);

            String timest = LeftMenu.getTimeSt(bestTime);
            g.DrawImage(img_besttime, SCREEN_WIDTH / 2 - img_besttime.Width, pcy + 50 - 5);
            DrawingUtility.drawNumber(g, SCREEN_WIDTH / 2 + 8, pcy + 44 + 2, timest, false);
        }

        private void drawEnding(CrossImage g)
        {
            Int32 pcy = 56;
            drawBorderString(g, font20, "GAME CLEAR", GAMEAREA_WIDTH / 3 * 2, pcy);
            drawBorderString(g, font20, "Congratulation!!", GAMEAREA_WIDTH / 3 * 2, pcy + 32);

            // Shows this run's playTime, which can be slower than bestTime.
            String timest = LeftMenu.getTimeSt(playTime);
            // GAMEAREA_WIDTH / 3 is 80 here, so the red bar starts at y 126.
            g.FillRectangle(CrossColor.getColor(128, 0, 0), 90, pcy + GAMEAREA_WIDTH / 3 - 10, 140, 18);
            g.DrawImage(img_cleartime, SCREEN_WIDTH / 2 - img_cleartime.Width + 5, pcy + 48 + 32 - 5);
            DrawingUtility.drawNumber(g, SCREEN_WIDTH / 2 + 8, pcy + 76, timest, false);
        }
    }
}
