/*
 * Owns the loaded maps and tile images, tracks which map is current, fills the shared sprite lists
 * from the current map's object layer, answers tile queries, and draws the visible part of a map.
 * setCurrentMap calls initSprite, which clears MainControl's monster, float and item lists and
 * refills them by scanning object codes. Terrain codes in the data layer decide walls, water and
 * which maptip1 image is drawn. Object codes decide spawns, event spots and maptip2 overlays.
 */
namespace RetroAction.Core.core
{
	using Monster = RetroAction.Core.sprite.Monster;
	using Sprite = RetroAction.Core.sprite.Sprite;
	using Float = RetroAction.Core.sprite.Float;
	using ItemGenerater = RetroAction.Core.sprite.ItemGenerater;
	using CrossColor = net.norletix.cross.CrossColor;
	using CrossImage = net.norletix.cross.CrossImage;
	using CrossResourceLoader = net.norletix.cross.CrossResourceLoader;

	internal class MapManager
	{
		 /// <summary>
		 /// These constants size the map and image arrays, so any index at or beyond them throws.
		 /// </summary>
		 private const int MAX_MAP = 127;
		 private const int MAX_MAPTIP = 127;

		 private int currentMap;
		 private Map[] maps = new Map[MAX_MAP];

		 private CrossImage[] maptip1 = new CrossImage[MAX_MAPTIP];
		 private CrossImage[] maptip2 = new CrossImage[MAX_MAPTIP];

		 public MapManager()
		 {
			  string name;

			  // Maps load from number 00 upward, and loading stops at the first missing file.
			  // Slots after a gap therefore stay null even if later files exist.
			  for (int i = 0; i < MAX_MAP; i++)
			  {
					name = "map.map" + i.ToString("D2") + ".dat";
					maps[i] = Map.createMap(name);
					if (maps[i] == null)
					{
						 break;
					}
			  }

			  // Only terrain images 0–21 are loaded. The other maptip1 slots stay null.
			  for (int i = 0; i < 22; i++)
			  {
					name = "maptip1/maptip" + i + ".png";
					maptip1[i] = CrossResourceLoader.loadImage(name);
			  }

			  // Only these object codes have overlay images. drawBackGround draws overlays for
			  // exactly these codes and for code 63.
			  int[] nums = new int[] {5, 6, 7, 8, 59, 60, 61, 62};
			  for (int i = 0; i < nums.Length; i++)
			  {
					name = "maptip2/maptip" + nums[i] + ".png";
					maptip2[nums[i]] = CrossResourceLoader.loadImage(name);
			  }

			  // Object code 63, which isTransWall reports, is drawn with this bar image.
			  maptip2[63] = CrossResourceLoader.loadImage("etc/bar.png");
		 }

		 public virtual Map getCurrentMap()
		 {
			  return maps[currentMap];
		 }

		 public virtual Map getMap(int num)
		 {
			  return maps[num];
		 }

		 /// <summary>
		 /// Sprites are rebuilt only when the map actually changes, unless force is set.
		 /// Re-entering the same map without force keeps the existing monsters and items.
		 /// </summary>
		 public virtual void setCurrentMap(int num, bool force = false)
		 {
			  if (currentMap != num || force)
			  {
					this.currentMap = num;
					this.initSprite();
			  }
		 }

		 private uint backBrush_obj = CrossColor.getColor(7, 45, 93, 255);

		 /// <summary>
		 /// Clears the death list and all three sprite lists, then creates one sprite per non-zero
		 /// object code in the current map. Float and item sprites are centred on their tile, while
		 /// monsters are placed by tile coordinates through setSetPosition.
		 /// </summary>
		 public virtual void initSprite()
		 {
			  Map map = this.getCurrentMap();
			  MainControl control = MainControl.getControl();
			  System.Collections.IList list_monster = control.list_monster;
			  System.Collections.IList list_item = control.list_sprite;
			  System.Collections.IList list_float = control.list_float;
			  control.list_monster_deth.Clear();

			  list_monster.Clear();
			  list_float.Clear();
			  list_item.Clear();

			  int cs = MainControl.TIP;
			  // These direction tables are indexed by code-1, or by code-9 for back-side floors,
			  // and only their first four entries are used here. Example: code 2 gives (1, 0), a
			  // floor moving along +x.
			  int[] fdx = new int[]{0, 1, 1, 1, 0, -1, -1, -1};
			  int[] fdy = new int[]{1, 0, 1, -1, -1, 0, -1, 1};

			  for (int y = 0; y < map.height; y++)
			  {
					for (int x = 0; x < map.width; x++)
					{
						 int num = map.obj[y, x];
						 if (num == 0)
						 {
							  continue;
						 }

						 if (num >= 1 && num <= 4)
						 { // 4方向移動床
							  Float fl = new Float(cs, cs);
							  fl.setPosition(x * cs + cs / 2, y * cs + cs / 2);
							  fl.setMoving(fdx[num - 1], fdy[num - 1], 96, 0);
							  list_float.Add(fl);
						 }
						 else if (num >= 9 && num <= 12)
						 { // 裏面4方向移動床
							  Float fl = new Float(cs, cs);
							  fl.setPosition(x * cs + cs / 2, y * cs + cs / 2);
							  fl.setMoving(fdx[num - 9], fdy[num - 9], 96, 0);
							  fl.isFrontward = false;
							  list_float.Add(fl);
						 }
						 else if (num >= 13 && num <= 47)
						 { // モンスター生成
							  // Codes in this range that have no case in generateMonster return
							  // null and place nothing.
							  Monster m = this.generateMonster(num);
							  if (m != null)
							  {
									m.setSetPosition(x, y);
									list_monster.Add(m);
							  }
						 }
						 else if (num == 64)
						 { // 金箱
							  // Codes 64 and 65 both create coin generators. They differ only in
							  // the last argument to set: 1 versus 4.
							  ItemGenerater igen = new ItemGenerater(12, 12);
							  igen.setPosition(x * cs + cs / 2, y * cs + cs / 2);
							  igen.set(ItemGenerater.GENERATE_TYPE.COIN, 0, 1);
							  list_item.Add(igen);
						 }
						 else if (num == 65)
						 { // 金箱
							  ItemGenerater igen = new ItemGenerater(12, 12);
							  igen.setPosition(x * cs + cs / 2, y * cs + cs / 2);
							  igen.set(ItemGenerater.GENERATE_TYPE.COIN, 0, 4);
							  list_item.Add(igen);
						 }
						 else if (num == 66)
						 { // 回復箱
							  ItemGenerater igen = new ItemGenerater(12, 12);
							  igen.setPosition(x * cs + cs / 2, y * cs + cs / 2);
							  igen.set(ItemGenerater.GENERATE_TYPE.HEART, 0, 1);
							  list_item.Add(igen);
						 }
					}
			  }
		 }

		 /// <summary>
		 /// Maps an object code to a new monster of the given hit size. Codes without a case return
		 /// null.
		 /// </summary>
		 public virtual Monster generateMonster(int t)
		 {
			  Monster m = null;
			  if (t == 13)
			  {
					m = new RetroAction.Core.sprite.MonsZako(8, 10);
			  }
			  else if (t == 14)
			  {
					m = new RetroAction.Core.sprite.MonsKuribo(10, 14);
			  }
			  else if (t == 15)
			  {
					m = new RetroAction.Core.sprite.MonsArcher(10, 14);
			  }
			  else if (t == 16)
			  {
					m = new RetroAction.Core.sprite.MonsBigman(18, 22);
			  }
			  else if (t == 17)
			  {
					m = new RetroAction.Core.sprite.MonsReturn(18, 12);
			  }
			  else if (t == 18)
			  {
					m = new RetroAction.Core.sprite.MonsKumo(12, 16);
			  }
			  else if (t == 19)
			  {
					m = new RetroAction.Core.sprite.MonsSlime(18, 12);
			  }
			  else if (t == 20)
			  {
					m = new RetroAction.Core.sprite.MonsZako2(8, 10);
			  }
			  else if (t == 21)
			  {
					m = new RetroAction.Core.sprite.MonsArcher2(10, 14);
			  }
			  else if (t == 22)
			  {
					m = new RetroAction.Core.sprite.MonsZirai(10, 10);
			  }
			  else if (t == 23)
			  {
					m = new RetroAction.Core.sprite.Boss2x(20, 20);
			  }
			  else if (t == 24)
			  {
					// Code 24 creates Boss1 with hp, maxhp and atack overridden. Code 33 creates
					// Boss1 with its defaults.
					m = new RetroAction.Core.sprite.Boss1(18, 22);
					m.hp = m.maxhp = 30;
					m.atack = 14;
			  }
			  else if (t == 33)
			  {
					m = new RetroAction.Core.sprite.Boss1(18, 22);
			  }
			  else if (t == 34)
			  {
					m = new RetroAction.Core.sprite.Boss2(24, 24);
			  }
			  else if (t == 35)
			  {
					m = new RetroAction.Core.sprite.Boss3(24, 48);
			  }
			  else if (t == 36)
			  {
					m = new RetroAction.Core.sprite.Boss4(18, 22);
			  }
			  else if (t == 37)
			  {
					m = new RetroAction.Core.sprite.Boss5(20, 20);
			  }
			  else if (t == 38)
			  {
					m = new RetroAction.Core.sprite.Boss6(40, 40);
			  }

			  return m;
		 }

		 /// <summary>
		 /// Tiles on the map's outer border always count as walls, whatever their terrain code.
		 /// Coordinates outside the map throw.
		 /// </summary>
		 public virtual bool isWall(int x, int y)
		 {
			  Map map = this.getCurrentMap();

			  // 壁チェック
			  if (x == 0 || y == 0 || x == map.width - 1 || y == map.height - 1)
			  {
					return true;
			  }
			  int num = map.data[y, x];
			  if (num == 2 || num == 1 || num == 12 || num == 13 || num == 14 || num == 18)
			  {
					return true;
			  }

			  return false;
		 }

		 public virtual bool isTransWall(int x, int y)
		 {
			  // 透過壁チェック
			  if (getCurrentMap().obj[y, x] == 63)
			  {
					return true;
			  }

			  return false;
		 }

		 public virtual bool isWater(int x, int y)
		 {
			  // 水チェック
			  if (getCurrentMap().data[y, x] == 21)
			  {
					return true;
			  }

			  return false;
		 }

		 /// <summary>
		 /// Converts the player's pixel position to a tile by integer division by TIP, then reports
		 /// whether that tile's object code is an event marker.
		 /// </summary>
		 public virtual bool isEventArea()
		 {
			  Map map = this.getCurrentMap();
			  MainControl mc = MainControl.getControl();
			  int x = (int)mc.player.posx / MainControl.TIP;
			  int y = (int)mc.player.posy / MainControl.TIP;
			  int obj = map.obj[y, x];
			  if (obj == 5 || obj == 6 || obj == 7 || obj == 8 || obj == 62)
			  {
					return true;
			  }
			  return false;
		 }

		 /// <summary>
		 /// Draws the terrain and then the object overlay, tile by tile, for the screen region that
		 /// starts at pixel (startx, starty). The map defaults to the current one.
		 /// </summary>
		 public virtual void drawBackGround(CrossImage g, int startx, int starty, long fcount, Map map = null, bool fullscreen = false)
		 {
			  if (map == null)
			  {
					map = this.getCurrentMap();
			  }

			  int chip = MainControl.TIP;
			  // sx and sy are the first visible tile, and ex and ey are the pixel remainder that
			  // shifts every tile left and up. Example: startx = 2*TIP + 5 gives sx 2 and ex 5.
			  int sx = startx / chip;
			  int sy = starty / chip;
			  int ex = startx % chip;
			  int ey = starty % chip;

			  // One extra column and two extra rows cover tiles that are only partly visible at
			  // the edges. Maps 15 tiles wide draw one column fewer.
			  int max_y = MainControl.SCREEN_HEIGHT / chip + 2;
			  int max_x = (fullscreen ? MainControl.SCREEN_WIDTH : MainControl.GAMEAREA_WIDTH) / chip + 1;
			  if (map.width == 15)
			  {
					max_x -= 1;
			  }

			  for (int y = 0; y < max_y; y++)
			  {
					// Drawing stops at the map's bottom row. Columns have no such check, so startx
					// must keep x + sx inside the map width.
					if (y + sy == map.height)
					{
						 break;
					}
					for (int x = 0; x < max_x; x++)
					{
						 int n = map.data[y + sy, x + sx];
						 int m = map.obj[y + sy, x + sx];
						 if (n == 1 || n == 2 || (n >= 4 && n <= 14))
						 {
							  g.DrawImage(maptip1[n], x * chip - ex, y * chip - ey);
						 }
						 else if (n >= 15 && n <= 17)
						 { // 点滅床
							  // Codes 15–17 cycle through images 15–17, advancing every 4 frames,
							  // each code starting at a different phase. Example: code 16 at
							  // fcount 8 gives (1 + 2) % 3 = 0, which draws image 15.
							  int i = (int)(n - 15 + fcount / 4) % 3;
							  g.DrawImage(maptip1[15 + i], x * chip - ex, y * chip - ey);
						 }
						 else if (n == 19)
						 { // 横揺れ床
							  // i cycles from 0 to 15, advancing every 2 frames, and is passed as
							  // the horizontal offset within the tile image.
							  int i = (int)(n - 19 + fcount / 2) % 16;
							  g.DrawImage(maptip1[n], x * chip - ex, y * chip - ey, i, 0, chip, chip);
						 }
						 else if (n == 20)
						 { // 縦揺れ床
							  // Vertical counterpart of the case above: i advances every frame,
							  // and the offset runs from 15 down to 0.
							  int i = (int)(fcount % 16);
							  g.DrawImage(maptip1[n], x * chip - ex, y * chip - ey, 0, 15 - i, chip, chip);
						 }
						 else if (n == 3 || n == 18 || n == 21)
						 { // 抜け床
							  // Code 0 and codes above 21 draw no terrain image.
							  g.DrawImage(maptip1[n], x * chip - ex, y * chip - ey);
						 }
						 if (m != 0)
						 {
							  if ((m >= 5 && m <= 8) || (m >= 59 && m <= 62))
							  {
									g.DrawImage(maptip2[m], x * chip - ex, y * chip - ey);
							  }
							  else if (m == 63)
							  {
									g.DrawImage(maptip2[m], x * chip - ex, y * chip - ey);
							  }
						 }
					}
			  }
		 }

	}

}
