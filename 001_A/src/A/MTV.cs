namespace A
{
  using System.Net;
  using Newtonsoft.Json.Linq;

  interface MTV : PAV
  {
    bool I(string I, HttpListenerContext V);
    bool I(JToken I, HttpListenerContext V);
  }
}
