/*
 * Turns a JSON string into a T with DataContractJsonSerializer. A shared static lock lets only one
 * call deserialize at a time. Any exception is passed to CZ.J, and default(T) is returned.
 */
using System; 
using System.IO; 
using System.Runtime.Serialization.Json; 
using System.Text;

namespace A
{
  internal sealed class UHI
  {
    static internal object SyncRoot = new object();
  
		static internal T Deserialize<T>(string json)
		{
			try
			{
        lock (SyncRoot)
        {
			    var result = Pelvedor.DataExtensions.CreateInstance<T>(typeof(T));
          using (var stream = new MemoryStream(Encoding.Unicode.GetBytes(json)))
          {
            result = (T) new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
            stream.Close();
          }

          return result;
        }
      }
			catch (Exception ex)
			{
				CZ.J(MBZ.I(133927), ex);
			}

			return default(T);
		}
	}
}
