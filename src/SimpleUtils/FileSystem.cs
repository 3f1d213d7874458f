/*
 * Saves a single GameData object to gameinfo.dat in Unity's persistent data path using
 * BinaryFormatter, reads it back, or deletes the file. Load returns null when the file does not
 * exist.
 */
using System.IO;

using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;



namespace SimpleUtils
{
    public class FileSystem
    {
        private BinaryFormatter bf;

        /// <summary>
        /// Save and Load both reuse this field, and their using blocks dispose it.
        /// </summary>
        private FileStream file;

        private string FilePath = Application.persistentDataPath + "/gameinfo.dat";



        public FileSystem()
        {
            bf = new BinaryFormatter();
        }



        public void Clear()
        {
            // File.Delete does not throw when the file is already absent.
            File.Delete(FilePath);
        }



        public void Save(GameData data)
        {
            using (file = File.Open(FilePath, FileMode.OpenOrCreate))
            {
                bf.Serialize(file, data);

                file.Close();
            }
        }



        public GameData Load()
        {
            if (File.Exists(FilePath))
            {
                using (file = File.Open(FilePath, FileMode.Open))
                {
                    // The cast throws InvalidCastException if the file holds an object of another
                    // type.
                    var data = (GameData)bf.Deserialize(file);

                    file.Close();

                    return data;
                }
            }

            else return null;
        }
    }
}
