/*
 * Saves one SaveData record as XML text in a file in PCLStorage local storage. save serializes it
 * into an in-memory UTF-8 buffer, turns that into a string and passes it to savePCL; load reads
 * the string back through loadPCL and deserializes it. The async PCLStorage calls are blocked on
 * with Result and Wait, so both run synchronously on the calling thread. Every failure is
 * swallowed, and load falls back to a fresh SaveData.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using PCLStorage;

namespace RetroAction.util
{
    /// <summary>
    /// XmlSerializer needs the public parameterless constructor and writes the public fields. A
    /// fresh instance supplies the default values used whenever no save can be read.
    /// </summary>
    public class SaveData
    {
        public long playTime;
        public long bestTime;

        public int currentStage;
        public int gold;

        public int equip_sword = 1;
        public int equip_shield = 11;
        public int equip_armor = 21;
        public int equip_boots = 31;

        public SaveData() { }

    }

    class SaveDataManager
    {
        private static string directoryName = "data";
        private static string fileName = "save.dat";

        public static void save(SaveData data)
        {
            // Exceptions from serializing or writing are swallowed, so a caller gets no sign that
            // saving failed.
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
                MemoryStream st = new MemoryStream();
                using (var writer = new StreamWriter(st, Encoding.UTF8))
                {
                    serializer.Serialize(writer, data);
                    byte[] ba = st.ToArray();
                    savePCL(Encoding.UTF8.GetString(ba, 0, ba.Length));
                }
            }
            catch (Exception)
            {
                // serialization failed
            }
        }

        public static SaveData load()
        {
            try
            {
                SaveData re = null;
                // When the file is missing, loadPCL returns null, GetBytes then throws, and the
                // catch returns a default SaveData.
                string st = loadPCL();
                using (MemoryStream ms = new MemoryStream())
                {
                    Byte[] ba = Encoding.UTF8.GetBytes(st);
                    ms.Write(ba, 0, ba.Length);
                    ms.Seek(0, SeekOrigin.Begin);
                    XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
                    var reader = new StreamReader(ms, Encoding.UTF8);
                    re = (SaveData)serializer.Deserialize(reader);
                }
                return re;
            }
            catch (Exception)
            {
                // maybe file not found //
            }
            return new SaveData();
        }

        private static string loadPCL()
        {
            try
            {
                // With OpenIfExists, the folder is created if it is absent, even when the code is
                // only reading.
                IFolder folder = FileSystem.Current.LocalStorage.CreateFolderAsync(directoryName, CreationCollisionOption.OpenIfExists).Result;
                if (folder.CheckExistsAsync(fileName).Result != ExistenceCheckResult.FileExists)
                {
                    return null;
                }
                return folder.GetFileAsync(fileName).Result.ReadAllTextAsync().Result;
            }
            catch (Exception)
            {
                //maybe file not found//
                return null;
            }
        }

        private static void savePCL(String st)
        {
            try
            {
                IFolder folder = FileSystem.Current.LocalStorage.CreateFolderAsync(directoryName, CreationCollisionOption.OpenIfExists).Result;
                // ReplaceExisting overwrites the previous save rather than adding to it.
                folder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting).Result.WriteAllTextAsync(st).Wait();
            }
            catch (Exception)
            {
                //maybe read only or space insufficient
            }
        }

    }
}
