using System.Net;using Newtonsoft.Json.Linq;
namespace A{interface YYA:Pelvedor.ICommandHandler{bool PJ(string J,HttpListenerContext N);bool PJ(JToken J,HttpListenerContext N);}delegate void YTA(object exceptionObject);}
