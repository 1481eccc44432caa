using System.IO;
using System.Xml.Serialization;

namespace TalbeRa.Serialization
{
    /// <summary>
    /// Saves objects to XML files and reads them back.
    /// </summary>
    public class SerializationHelper
    {
        public void SerializeObject(string filePath, object obj)
        {
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                serializer.Serialize(writer, obj);
            }
        }

        /// <summary>
        /// The object saved in the file, or the default of T when there is no file.
        /// </summary>
        public T DeSerializeObject<T>(string filePath)
        {
            if (!File.Exists(filePath)) return default(T);
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StreamReader reader = new StreamReader(filePath))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
