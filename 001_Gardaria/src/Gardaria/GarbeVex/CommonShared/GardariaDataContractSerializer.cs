/*
 * Converts objects to Base64-encoded DataContractSerializer output and back, as the ISerializer
 * implementation. Both Serialize overloads catch every exception and return null, while
 * Deserialize lets decoding and parsing exceptions reach the caller.
 */
using System;
using Gardaria.Commons;

namespace Gardaria.GarbeVex.CommonShared {
    using System.IO;
    using System.Runtime.Serialization;

    public class GardariaDataContractSerializer : ISerializer {
        public GardariaDataContractSerializer() { }

        public string Serialize<T>(T obj) {
            using (MemoryStream stream = new MemoryStream()) {
                try {
                    var serializer = new DataContractSerializer(typeof(T));
                    serializer.WriteObject(stream, obj);
                    // ToArray copies the whole buffer no matter where the stream position is.
                    return Convert.ToBase64String(stream.ToArray());
                }
                catch {
                    return null;
                }
            }
        }

        /// <summary>
        /// Use this overload when the type is known only at run time; obj must be serializable as
        /// that contract type, or the catch turns the failure into null.
        /// </summary>
        public string Serialize(object obj, Type type) {
            using (MemoryStream stream = new MemoryStream()) {
                try {
                    var serializer = new DataContractSerializer(type);
                    serializer.WriteObject(stream, obj);
                    return Convert.ToBase64String(stream.ToArray());
                }
                catch {
                    return null;
                }
            }
        }

        public T Deserialize<T>(string str) {
            // Convert.FromBase64String throws on null or non-Base64 input, and it is not caught
            // here.
            using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(str))) {
                var serializer = new DataContractSerializer(typeof(T));
                return (T)serializer.ReadObject(stream);
            }
        }

    }
}
