/*
 * Saves and loads a single object with BinaryFormatter. Writing creates or truncates the file, or
 * appends when asked, and reading deserializes the first object in the file and casts it to T.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Assets.Source.Utilities
{
    /// <summary>
    /// Writes and reads [Serializable] objects as binary files.
    /// </summary>
    public static class DataSerializer
    {
        public static void WriteToBinaryFile<T>(string filePath, T objectToWrite, bool append = false)
        {
            using (Stream stream = File.Open(filePath, append ? FileMode.Append : FileMode.Create))
            {
                new BinaryFormatter().Serialize(stream, objectToWrite);
            }
        }

        public static T ReadFromBinaryFile<T>(string filePath)
        {
            using (Stream stream = File.Open(filePath, FileMode.Open))
            {
                // The cast throws InvalidCastException if the stored object isn't a T.
                return (T)new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}
