/*
 * Saves the three user settings as XML in a file named setting.dat, found relative to the
 * process's current directory, and reads them back. ConfigSave is the plain data object that
 * XmlSerializer maps field by field. ConfigSaveManager offers a static save and load that catch
 * every exception and only write it to the console.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace RetroAction.Windows
{
    public class ConfigSave
    {
        public int pad;
        public bool keyswap;
        /// <summary>
        /// Default 2 is also what load returns on failure; MainForm turns it into a window scale of
        /// (2 + 1) % 6 = 3.
        /// </summary>
        public int scale = 2;
    }

    class ConfigSaveManager
    {
        private static String path = "setting.dat";

        public static void save(ConfigSave data)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ConfigSave));
                // false overwrites any existing file, and UTF8Encoding(false) writes no byte-order
                // mark.
                StreamWriter sw = new StreamWriter(path, false, new UTF8Encoding(false));
                serializer.Serialize(sw, data);
                sw.Close();
                Console.WriteLine("[Setting save] save success.");
            } catch (Exception e)
            {
                Console.WriteLine("[Setting save] save failed.\r\n"+ e.StackTrace);
            }
        }

        public static ConfigSave load()
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ConfigSave));
                using (StreamReader sr = new StreamReader(path, new UTF8Encoding(false)))
                {
                    ConfigSave data = (ConfigSave)serializer.Deserialize(sr);
                    sr.Close();
                    Console.WriteLine("[Setting load] load success.");
                    return data;
                }
            } catch (Exception e)
            {
                Console.WriteLine("[Setting load] load failed.\r\n" + e.StackTrace);
            }
            // Reached when the file is missing or is not valid XML for ConfigSave, so callers get
            // pad 0, keyswap false and scale 2 instead of null.
            return new ConfigSave();
        }

    }
}
