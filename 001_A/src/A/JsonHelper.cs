/*
 * Deserializes a JSON string into a T with DataContractJsonSerializer, holding the shared SyncRoot
 * lock for the whole read so that two calls never run at once. Any exception, including a failed
 * parse, goes to Logger.Warning, and default(T) is returned instead.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;

namespace A {
internal sealed class JsonHelper  {
public JsonHelper() {
}
internal static object SyncRoot = new object();
internal static T Deserialize<T>(string json) {
object lockObject = null; T result; MemoryStream stream; DataContractJsonSerializer serializer; bool lockTaken; T value = default(T);
try {
lockTaken = false;
try {
Monitor.Enter(lockObject = SyncRoot, ref lockTaken); result = Pelvedor.DataExtensions.CreateInstance<T>(typeof(T)); stream = new MemoryStream(Encoding.Unicode.GetBytes(json));
try {
// ReadObject's result replaces the instance created before the stream was opened.
serializer = new DataContractJsonSerializer(typeof(T)); result = (T)serializer.ReadObject(stream); stream.Close(); }
finally {
if (stream != null) { stream.Dispose(); }
}
value = result; }
finally {
if (lockTaken) { Monitor.Exit(lockObject); }
}
}
catch (Exception ex) {
Logger log = Logger.Warning(XMO.W(499851), new object[] { ex });
value = default(T);
}
return value; }
}
}
