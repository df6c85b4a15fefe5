/*
 * Converts objects to Base64 text and back with DataContractSerializer. Each call builds a
 * serializer for the target type, writes or reads through a MemoryStream, and converts between the
 * stream bytes and Base64. Both Serialize overloads catch every exception and return null, while
 * Deserialize lets errors reach the caller.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Gardaria.Dictionary.Common;

namespace Gardaria.Dictionary.Utils
{
    public class GardariaDataContractSerializer : ISerializer
    {

        /// <summary>
        /// T is the contract type, so a derived instance whose type that contract does not know
        /// makes WriteObject throw, and the catch turns that into null.
        /// </summary>
        public string Serialize<T>(T obj)
        {
            using (var memoryStream = new MemoryStream())
            {
                try
                {
                    var dataContractSerializer = new DataContractSerializer(typeof(T));
                    dataContractSerializer.WriteObject(memoryStream, obj);
                    return Convert.ToBase64String(memoryStream.ToArray());
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// This works like the generic overload, but the contract type is passed at run time.
        /// </summary>
        public string Serialize(object obj, Type type)
        {
            using (var memoryStream = new MemoryStream())
            {
                try
                {
                    var dataContractSerializer = new DataContractSerializer(type);
                    dataContractSerializer.WriteObject(memoryStream, obj);
                    return Convert.ToBase64String(memoryStream.ToArray());
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Unlike Serialize, nothing is caught here: a null or non-Base64 string, or XML that does
        /// not match T, throws to the caller.
        /// </summary>
        public T Deserialize<T>(string str)
        {
            using (var memoryStream = new MemoryStream(Convert.FromBase64String(str)))
            {
                var dataContractSerializer = new DataContractSerializer(typeof(T));
                return (T)dataContractSerializer.ReadObject(memoryStream);
            }
        }
    }
}
