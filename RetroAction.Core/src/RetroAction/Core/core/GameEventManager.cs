/*
 * Builds the list of events from the "event" data strings when constructed, and looks events up by
 * map and tile. The static warp methods switch the stage, place a sprite on the target tile and
 * optionally change the background music.
 */
namespace RetroAction.Core.core
{
	using Sprite = RetroAction.Core.sprite.Sprite;
	using Setting = RetroAction.util.Setting;

	internal class GameEventManager
	{
		 public System.Collections.Generic.List<GameEvent> list_event = new System.Collections.Generic.List<GameEvent>();

		 public GameEventManager()
		 {
			  string[] data = Setting.getDataStrings("event");
			  foreach (string s in data)
			  {
					GameEvent ev = new GameEvent(s);
					list_event.Add(ev);
			  }
		 }

		 /// <summary>
		 /// Returns the number-th event (0-based, in list order) whose rectangle on this map
		 /// contains the tile, or null. Example: if two events cover tile (3,4), number 1 returns
		 /// the second of them.
		 /// </summary>
		 public virtual GameEvent getGameEvent(MainControl control, int map, int x, int y, int number = 0)
		 {
			  int en = 0;
			  foreach (GameEvent ev in list_event)
			  {
					if (map == ev.location_map)
					{
						 if (x >= ev.location_posx && x < ev.location_posx + ev.location_width && y >= ev.location_posy && y < ev.location_posy + ev.location_height)
						 {
							  if (en == number)
							  {
									return ev;
							  }
							  else
							  {
									en++;
							  }
						 }
					}
			  }
			  return null;
		 }

		 public static void warp(GameEvent ev)
		 {
			  // For warp events, param1–3 are the target map and tile, and the message is the
			  // music name.
			  GameEventManager.warp(MainControl.getControl().player, ev.event_param1, ev.event_param2, ev.event_param3, ev.event_message);
		 }

		 public static void warp(Sprite sp, int map, int posx, int posy, string sound = null)
		 {
			  MainControl.getControl().setStage(map, false);
			  // x is the tile's left edge plus 8 pixels. y places the sprite half its hit height
			  // above the tile's bottom edge.
			  sp.setPosition(posx * MainControl.TIP + 8, posy * MainControl.TIP + MainControl.TIP - (sp.hit_height / 2));
			  sp.inertial_count = 0;
			  // The literal text "null" in the data means the current music keeps playing.
			  if (sound != null && sound.Equals("null") == false)
			  {
				  SoundManager.stopBGM();
				  SoundManager.playBGM(sound);
			  }
		 }

	}

}
