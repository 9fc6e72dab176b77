/*
 * Reads a binary map resource into two grids of the same size: a terrain layer and an object
 * layer.
 */
namespace RetroAction.Core.core
{

	using CrossResourceLoader = net.norletix.cross.CrossResourceLoader;

	internal class Map
	{
		 public int[,] data;
		 public int[,] obj;
		 public int width, height;

		 private Map(string path)
		 {
			  this.load(path);
		 }

		 /// <summary>
		 /// Returns null when the resource could not be loaded, because load then leaves data
		 /// unset.
		 /// </summary>
		 public static Map createMap(string path)
		 {
			  Map ret = new Map(path);
			  if (ret.data == null)
			  {
					return null;
			  }
			  return ret;
		 }

		 public virtual void load(string path)
		 {
			  byte[] bin = CrossResourceLoader.loadBinary(path);
			  if (bin == null)
			  {
					return;
			  }

			  // The header holds width and height as 16-bit little-endian values. Each cell then
			  // takes two bytes, terrain first and object second. Example: with width 20, cell
			  // x=1, y=2 reads bytes 86 and 87.
			  width = (bin[0] & 0xFF) | ((bin[1] & 0xFF) << 8);
			  height = (bin[2] & 0xFF) | ((bin[3] & 0xFF) << 8);
			  data = new int[height, width];
			  obj = new int[height, width];
			  for (int y = 0; y < height; y++)
			  {
					for (int x = 0; x < width; x++)
					{
						 data[y, x] = bin[(y * width + x) * 2 + 4];
						 obj[y, x] = bin[(y * width + x) * 2 + 4 + 1];
					}
			  }
		 }

	}

}
