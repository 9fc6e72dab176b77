/*
 * Drives one dialogue window: a message split into pages, a face image, and, for shops and
 * hospitals, a choice page on which the cursor selection spends the player's gold. The caller
 * advances pages with next, or with buy or cure on a choice page, and draws the current page each
 * frame. init must load the shared face images before the first draw.
 */
namespace RetroAction.Core.core
{
	using CrossFont = net.norletix.cross.CrossFont;
	using CrossImage = net.norletix.cross.CrossImage;
	using CrossResourceLoader = net.norletix.cross.CrossResourceLoader;

	internal class NPC
	{
		 private MainControl control;
		 private int faceNumber;
		 private string[] message;
		 private int currentPage;

		 public bool hasCursol;
		 public int cursol;

		 /// <summary>
		 /// The font and the face images are static, so all instances share them.
		 /// </summary>
		 private static CrossFont font = CrossResourceLoader.getFont(10, "PixelMplus10-Regular.ttf");

		 private static CrossImage[] face = new CrossImage[16];

		 public static void init()
		 {
			  // 準備(フォントデータ等が来た後に呼ぶ)
			  for (int i = 0; i < face.Length; i++)
			  {
					string s = "face/face" + i.ToString("D2") + ".png";
					face[i] = CrossResourceLoader.loadImage(s);
			  }
		 }

		 /// <summary>
		 /// Pages are separated by '@'. Passing item1 makes this NPC a shop, and a non-zero c1
		 /// makes it a hospital.
		 /// </summary>
		 public NPC(MainControl c, int face, string mes, Equipment item1 = null, Equipment item2 = null, int c1 = 0, int c2 = 0, bool ed = false)
		 {
			  control = c;
			  faceNumber = face;
			  message = mes.Split('@');

			  this.item1 = item1;
			  this.item2 = item2;
			  this.curePrice1 = c1;
			  this.curePrice2 = c2;

			  ending = ed;
		 }

		 /// <summary>
		 /// Returns false when the dialogue should close: after the last page, or, for shops and
		 /// hospitals, once the last two pages are reached. Those two are the outcome pages that
		 /// buy and cure jump to.
		 /// </summary>
		 public virtual bool next()
		 {
			  currentPage++;
			  if (currentPage == message.Length)
			  {
					return false;
			  }
			  if (isShop() || isHospital())
			  {
					if (currentPage >= message.Length - 2)
					{
						 return false;
					}
			  }
			  return true;
		 }

		 public virtual void draw(CrossImage g, long fcount)
		 {
			  int x = 6;
			  int y = 19;
			  int ts = 4;

			  drawWindow(g, x, y, MainControl.GAMEAREA_WIDTH - x * 2, 72);
			  g.DrawImage(face[faceNumber], x + ts - 8, y + ts - 8);

			  // A ':' within a page becomes a line break. A page that begins with "select" loses
			  // its first seven characters, and [item1] and [item2] are replaced by item names,
			  // with the price in G added when it is positive.
			  string m = message[currentPage].Replace(':', '\n');
			  if (m.StartsWith("select"))
			  {
					m = m.Substring(7);
					if (item1 != null)
					{
						 m = m.Replace(@"[item1]", item1.name + ((item1.price > 0) ? " （ " + item1.price + "G ）" : ""));
					}
					if (item2 != null)
					{
						 m = m.Replace(@"[item2]", item2.name + ((item2.price > 0) ? " （ " + item2.price + "G ）" : ""));
					}
					hasCursol = true;
					x += 8;
					// Draws the highlight bar behind the selected line, moving 11 pixels per
					// cursor step.
					g.FillRectangle(0xFF556B2Fu, x + ts + 64 + 2 - 6, y + ts + 4 + 7 + cursol * 11,150,11 );
			  }
			  g.DrawString(m, font, 0xFFFFFFFFu, x + ts + 64 + 2, y + ts + 4 + 6, 158, 48, 0, 0);
		 }

		 public bool ending;

		 /// <summary>
		 /// Cursor 0 or the cross button cancels through next. Otherwise a priced item is paid for
		 /// and returned, and the page jumps two ahead to the success text. Too little gold jumps
		 /// three pages ahead instead, and a zero-price choice just advances. The sound plays only
		 /// on the non-purchase paths of this branch.
		 /// </summary>
		 public virtual Equipment buy()
		 {
			  if (cursol == 0 || MainControl.getControl().pad.ButtonCross)
			  {
					this.next();
			  }
			  else
			  {
					Equipment e = ((cursol == 1) ? item1 : item2);
					if (e.price != 0)
					{
						 if (MainControl.getControl().player.gold >= e.price)
						 {
							  MainControl.getControl().player.gold -= e.price;
							  currentPage += 2;
							  return e;
						 }
						 else
						 {
							  currentPage += 3;
						 }
					}
					else
					{
						 this.next();
					}

					SoundManager.playSE("se11");
			  }

			  return null;
		 }

		 /// <summary>
		 /// Uses the same page logic as buy. It charges the price for the chosen line and returns
		 /// the cursor value, 1 or 2, on success, or 0 otherwise.
		 /// </summary>
		 public virtual int cure()
		 {
			  if (cursol == 0 || MainControl.getControl().pad.ButtonCross)
			  {
					this.next();
			  }
			  else
			  {
					int price = ((cursol == 1) ? curePrice1 : curePrice2);
					if (MainControl.getControl().player.gold >= price)
					{
						 MainControl.getControl().player.gold -= price;
						 currentPage += 2;
						 return cursol;
					}
					else
					{
						 currentPage += 3;
					}
					SoundManager.playSE("se11");
			  }

			  return 0;
		 }

		 private int curePrice1, curePrice2;

		 public virtual bool isShop()
		 {
			  if (item1 != null)
			  {
					return true;
			  }

			  return false;
		 }

		 public virtual bool isHospital()
		 {
			  if (curePrice1 != 0)
			  {
					return true;
			  }

			  return false;
		 }

		 /// <summary>
		 /// Layers four rectangles: a grey shadow one pixel down and right, a white frame, a grey
		 /// inner border and a black interior.
		 /// </summary>
		 private void drawWindow(CrossImage g, int x, int y, int w, int h)
		 {
			  g.FillRectangle(0xFFA9A9A9u, x + 1, y + 1, w, h);
			  g.FillRectangle(0xFFFFFFFFu, x, y, w, h);
			  g.FillRectangle(0xFFA9A9A9u, x + 2, y + 2, w - 4, h - 4);
			  g.FillRectangle(0xFF000000u, x + 3, y + 3, w - 5, h - 5);
		 }

		 private Equipment item1;
		 private Equipment item2;
	}

}
