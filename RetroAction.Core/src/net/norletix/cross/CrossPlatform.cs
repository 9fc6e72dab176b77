/*
 * Lets the game code load images, fonts, the pad, sound and embedded data without knowing the
 * platform. Each platform subclasses CrossPlatform, and CrossResourceLoader holds the one chosen
 * through setPlatform and forwards every call to it. setPlatform must run before any other call of
 * CrossResourceLoader, which otherwise throws NullReferenceException.
 */
using System.IO;
using System.Reflection;

namespace net.norletix.cross
{
    /// <summary>
    /// What each platform provides; the game data (text, maps) is embedded in RetroAction.Core for all of them.
    /// </summary>
    public abstract class CrossPlatform
    {
        public abstract CrossImage createImage(int w, int h);
        public abstract CrossImage loadImage(string path);
        public abstract CrossFont getFont(int size, string fontname = "Arial");
        public abstract CrossPad getPad();
        public abstract CrossSound getSound();

        /// <summary>throws when the text does not exist</summary>
        public virtual string loadText(string path)
        {
            // GetExecutingAssembly is the assembly holding this method, so a subclass in another
            // assembly still reads this assembly's resources unless it overrides the method. path
            // is a manifest resource name, and a missing one gives a null stream that StreamReader
            // rejects.
            using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(path)))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>null when the data does not exist</summary>
        public virtual byte[] loadBinary(string path)
        {
            using (Stream st = Assembly.GetExecutingAssembly().GetManifestResourceStream(path))
            {
                if (st == null)
                {
                    return null;
                }
                // An empty resource gives an empty array, not null.
                MemoryStream ms = new MemoryStream();
                st.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }

    public abstract class CrossSound
    {
        /// <summary>
        /// loopLength is optional here, but the Windows player reads it for every track it plays.
        /// </summary>
        public abstract void init(string[] bgmPath, string[] sePath, int[] loopLength = null);
        public abstract void update(long time);
        public abstract void initSE();
        public abstract void initBGM();
        public abstract void pause();
        public abstract void resume();
        public abstract void Dispose();
        public abstract void playBGM(string name);
        public abstract void stopBGM();
        public abstract void playSE(string name);
    }

    public static class CrossResourceLoader
    {
        /// <summary>
        /// There is one platform for the whole process; a later setPlatform replaces it for all
        /// calls after it.
        /// </summary>
        private static CrossPlatform platform;

        public static void setPlatform(CrossPlatform p)
        {
            platform = p;
        }

        public static CrossImage createImage(int w, int h)
        {
            return platform.createImage(w, h);
        }

        public static CrossImage loadImage(string path)
        {
            return platform.loadImage(path);
        }

        public static CrossFont getFont(int size, string fontname = "Arial")
        {
            return platform.getFont(size, fontname);
        }

        public static CrossPad getPad()
        {
            return platform.getPad();
        }

        public static CrossSound getSound()
        {
            return platform.getSound();
        }

        public static string loadText(string path)
        {
            return platform.loadText(path);
        }

        public static byte[] loadBinary(string path)
        {
            return platform.loadBinary(path);
        }
    }
}
