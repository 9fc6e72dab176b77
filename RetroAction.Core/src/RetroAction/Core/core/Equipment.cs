/*
 * Holds an item's name, id, power and price, loads the item's picture for the current locale when
 * constructed, and compares items by power.
 */
namespace RetroAction.Core.core
{
	using CrossImage = net.norletix.cross.CrossImage;
	using CrossResourceLoader = net.norletix.cross.CrossResourceLoader;

	public class Equipment
	{
		 public string name;
		 public int id;
		 public int power;
		 public int price;
		 public CrossImage img;

		 public Equipment(string n, int i, int pow, int pr)
		 {
			  name = n;
			  id = i;
			  power = pow;
			  price = pr;

			  // The Japanese locale reads item/jp/<id>.png. Any other locale falls back to
			  // item/en.
			  if (MainControl.getLocale() == "ja-JP")
			  {
					img = CrossResourceLoader.loadImage("item/jp/" + id + ".png");
			  }
			  else
			  {
					img = CrossResourceLoader.loadImage("item/en/" + id + ".png");
			  }
		 }

		 /// <summary>
		 /// The comparison is strict, so an item of equal power returns false.
		 /// </summary>
		 public virtual bool stronger(Equipment e)
		 {
			  return (power > e.power);
		 }
	}

}
