using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace MelviVik.Utilities.SerializationUtils
{
    /// <summary> Saves objects to XML files and reads them back with XmlSerializer. </summary>
    public static class Serializer
    {
        private static readonly string[] VersionMembers = { "MainVersion", "ProductVersion" };

        public static void SerializeXml(object serializationObject, string fileName)
        {
            var serializer = new XmlSerializer(serializationObject.GetType());
            using (var writer = new StreamWriter(fileName))
                serializer.Serialize(writer, serializationObject);
        }

        /// <summary>
        /// Reads an object of serializationClass from fileName. With useCanDeserializeToCheck, a file whose
        /// root does not fit the class, or whose MainVersion or ProductVersion differs from a new
        /// instance's, gives null.
        /// </summary>
        public static object DeserializeXml(Type serializationClass, string fileName, bool catchExceptions,
            bool useCanDeserializeToCheck)
        {
            try
            {
                var serializer = new XmlSerializer(serializationClass);
                using (var stream = File.OpenRead(fileName))
                using (var reader = XmlReader.Create(stream))
                {
                    if (!useCanDeserializeToCheck) return serializer.Deserialize(reader);
                    if (!serializer.CanDeserialize(reader)) return null;
                    var result = serializer.Deserialize(reader);
                    var current = Activator.CreateInstance(serializationClass, true);
                    foreach (var name in VersionMembers)
                        if (!Equals(GetMemberValue(result, name), GetMemberValue(current, name)))
                            return null;
                    return result;
                }
            }
            catch (Exception) when (catchExceptions)
            {
                return null;
            }
        }

        private static object GetMemberValue(object obj, string name)
        {
            var property = obj.GetType().GetProperty(name);
            if (property != null) return property.GetValue(obj);
            return obj.GetType().GetField(name)?.GetValue(obj);
        }
    }
}
