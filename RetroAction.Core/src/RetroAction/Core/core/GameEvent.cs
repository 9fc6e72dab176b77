/*
 * Parses one comma-separated event record into a rectangular trigger area on a map, an event kind,
 * three integer parameters and a message.
 */
namespace RetroAction.Core.core
{

	public class GameEvent
	{
		 public int location_map;
		 public int location_posx, location_posy;
		 public int location_width, location_height;
		 public EVENT_TYPE event_type;
		 public int event_param1;
		 public int event_param2;
		 public int event_param3;
		 public string event_message = "";

		 public enum EVENT_TYPE
		 {
			 hint,
			 warp,
			 shop,
			 hospital,
			 chcontinue
		 }

		 /// <summary>
		 /// Fields 0–4 are the map, x, y, width and height. Field 5 is the kind keyword, fields 6–8
		 /// are the parameters, and fields from 9 on form the message. A record with fewer than ten
		 /// fields, or a non-numeric number field, makes indexing or Parse throw.
		 /// </summary>
		 public GameEvent(string st)
		 {
			  string[] datas = st.Split(',');
			  location_map = int.Parse(datas[0]);
			  location_posx = int.Parse(datas[1]);
			  location_posy = int.Parse(datas[2]);
			  location_width = int.Parse(datas[3]);
			  location_height = int.Parse(datas[4]);
			  // The keyword "message" maps to hint. An unrecognised keyword leaves event_type at
			  // its default value, hint.
			  if (datas[5].Equals("message"))
			  {
					event_type = EVENT_TYPE.hint;
			  }
			  else if (datas[5].Equals("warp"))
			  {
					event_type = EVENT_TYPE.warp;
			  }
			  else if (datas[5].Equals("shop"))
			  {
					event_type = EVENT_TYPE.shop;
			  }
			  else if (datas[5].Equals("hospital"))
			  {
					event_type = EVENT_TYPE.hospital;
			  }
			  else if (datas[5].Equals("chcontinue"))
			  {
					event_type = EVENT_TYPE.chcontinue;
			  }
			  event_param1 = int.Parse(datas[6]);
			  event_param2 = int.Parse(datas[7]);
			  event_param3 = int.Parse(datas[8]);
			  event_message = datas[9];
			  // Commas inside the message split it into extra fields, so those fields are rejoined
			  // with commas. Any field that starts with "//" is dropped. Example: fields 'a', 'b',
			  // '//x' give the message 'a,b'.
			  for (int i = 10; i < datas.Length; i++)
			  {
					if (datas[i].StartsWith("//") == false)
					{
						 event_message += "," + datas[i];
					}
			  }
		 }
	}

}
