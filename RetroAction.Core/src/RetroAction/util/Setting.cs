/*
 * Keeps key/value settings parsed from a text resource in a static dictionary. The typed getters
 * return a default when a key is absent.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using net.norletix.cross;

namespace RetroAction.util
{
    class Setting
    {
        // local data
        private static Dictionary<string, string> data = new Dictionary<string, string>();
        /// <summary>
        /// Each entry is "#[key]", then at least one character and a whitespace, then a value that
        /// runs to the next "#[" or to the end. Singleline lets a value span several lines.
        /// Example: "#[speed] int\n3\n#[name] str\nHero" gives speed = "3" and name = "Hero".
        /// </summary>
        private static Regex reg_setting = new Regex(@"#\[(.+?)\].+?\s(.+?)(?=#\[|$)", RegexOptions.Singleline | RegexOptions.IgnoreCase);

        public static bool load(String path)
        {
            // Earlier settings are dropped even if loading then fails. Missing text is treated as
            // empty, which still returns true with no entries.
            data = new Dictionary<string, string>();
            try
            {
                string stconf = CrossResourceLoader.loadText(path);
                if (stconf == null)
                {
                    stconf = "";
                }

                foreach (Match m in reg_setting.Matches(stconf))
                {
                    String key = m.Groups[1].Value;
                    String val = m.Groups[2].Value.Trim();
                    // When a key appears more than once, its last value wins.
                    data[key] = val;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void setDataString(String key, String value)
        {
            data[key] = value;
        }

        public static String getDataString(String key, String defaultValue = null)
        {
            if (data.ContainsKey(key))
            {
                return data[key];
            }
            return defaultValue;
        }

        public static String[] getDataStrings(String key)
        {
            String st = getDataString(key);
            String[] items = null;
            if (st != null)
            {
                // Drops carriage returns and splits the value into lines. A missing key gives
                // null, not an empty array.
                items = st.Replace("\r", "").Split('\n');
            }
            return items;
        }

        public static int getDataInt(String key, int defaultValue = 0)
        {
            if (!data.ContainsKey(key))
            {
                return defaultValue;
            }
            // A value that is present but not numeric makes int.Parse throw instead of returning
            // the default.
            return int.Parse(data[key].Trim());
        }

        public static bool getDataBoolean(String key, bool defaultValue = false)
        {
            if (!data.ContainsKey(key))
            {
                return defaultValue;
            }
            return bool.Parse(data[key].Trim());
        }
    }
}
