/*
 * Turns a JSON string into a T with DataContractJsonSerializer, one call at a time under a shared
 * lock; any failure is logged as a warning and returns default(T).
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;



namespace Pelvedor
{
    internal partial class JsonHelper
    {
        internal static object lockObj = new object();

        internal static T Deserialize<T>(string input)
        {
            try
            {
                lock (lockObj)
                {
                    T instance = DataExtensions.CreateInstance<T>(typeof(T));

                    // The string goes in as UTF-16 bytes, and the serializer reads that encoding
                    // from the stream.
                    using (var sr = new MemoryStream(Encoding.Unicode.GetBytes(input)))
                    {
                        instance = (T)(new DataContractJsonSerializer(typeof(T))).ReadObject(sr);
                        sr.Close();
                    }
                    return instance;
                }

            }
            catch (Exception ex)
            {
                Log.Warning("Json parsing failed\n{0}", ex);
                return default(T);
            }
        }
    }
}
