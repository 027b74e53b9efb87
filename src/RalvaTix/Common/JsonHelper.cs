using Newtonsoft.Json;
using System;
using System.IO;

namespace RalvaTix.Common
{
    /// <summary>
    /// Reads and writes the JSON configuration files.
    /// </summary>
    public class JsonHelper
    {
        /// <summary>
        /// Returns 0 when the file was read and parsed; -1 when it is missing, -2 when it cannot
        /// be read or parsed (value is then default).
        /// </summary>
        public static int ReadJsonFile<T>(string path, out T value)
        {
            value = default(T);
            if (!File.Exists(path))
                return -1;
            try
            {
                value = JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
                return value == null ? -2 : 0;
            }
            catch (Exception)
            {
                return -2;
            }
        }

        /// <summary>
        /// Writes obj as indented JSON, creating the folder when it does not exist.
        /// </summary>
        public static void ToJsonFile<T>(T obj, string path)
        {
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(path, JsonConvert.SerializeObject(obj, Formatting.Indented));
        }
    }
}
