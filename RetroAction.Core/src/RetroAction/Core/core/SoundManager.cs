/*
 * A static front for one shared sound backend. init obtains the backend and hands it the music and
 * effect lists, and every other call forwards to it only while it exists. Before init, or after
 * Dispose, all calls do nothing.
 */
namespace RetroAction.Core.core
{
	using CrossResourceLoader = net.norletix.cross.CrossResourceLoader;
	using CrossSound = net.norletix.cross.CrossSound;

	public class SoundManager
	{
		 /// <summary>
		 /// These values are passed to the backend together with bgmPath, matched by position.
		 /// </summary>
		 private static int[] bgmLengthSec = new int[] {65535, 146, 228, 65535, 94, 98, 65535, 117, 189, 157, 176, 65535};

		 private static string[] bgmPath = new string[] {"tw081.mp3", "tw069.mp3", "pityun_new.mp3", "Battle-nemesis.mp3", "tw045.mp3", "game_maoudamashii_9_jingle10.mp3", "tw038.mp3", "Labyrinth-Of-Time.mp3", "vow-wow.mp3", "Ariadne-Boss.mp3", "omegacentauri2.mp3"};

		 private static string[] sePath = new string[] {"swing.wav", "coin.wav", "damage.wav", "jump.wav", "banishs.wav", "shield.wav", "heart.wav", "generate.wav", "event.wav", "ok.wav", "ng.wav", "pause.wav", "hospital.wav"};

		 private static CrossSound sound = null;

		 public static void init()
		 {
			  // A repeated init reuses the existing backend but sends it the lists again.
			  if (sound == null)
			  {
					sound = CrossResourceLoader.getSound();
			  }

			  sound.init(bgmPath, sePath, bgmLengthSec);
		 }

		 public static void update(long time)
		 {
			  if (sound != null)
			  {
					sound.update(time);
			  }
		 }

		 public static void initSE()
		 {
			  if (sound != null)
			  {
					sound.initSE();
			  }
		 }

		 public static void initBGM()
		 {
			  if (sound != null)
			  {
					sound.initBGM();
			  }
		 }

		 public static void pause()
		 {
			  if (sound != null)
			  {
					sound.pause();
			  }
		 }

		 public static void resume()
		 {
			  if (sound != null)
			  {
					sound.resume();
			  }
		 }

		 /// <summary>
		 /// Finalizing any instance disposes the backend shared by the whole class.
		 /// </summary>
		 ~SoundManager()
		 {
			  Dispose();
		 }

		 public static void Dispose()
		 {
			  if (sound != null)
			  {
					sound.Dispose();
			  }
			  // The field is cleared so that later calls do nothing until init runs again.
			  sound = null;
		 }

		 public static void playBGM(string name)
		 {
			  if (sound != null)
			  {
					sound.playBGM(name);
			  }
		 }

		 public static void stopBGM()
		 {
			  if (sound != null)
			  {
					sound.stopBGM();
			  }
		 }

		 public static void playSE(string name)
		 {
			  if (sound != null)
			  {
					sound.playSE(name);
			  }
		 }
	}

}
