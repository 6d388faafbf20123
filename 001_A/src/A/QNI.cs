/*
 * Extends Pelvedor.ICommandHandler with two R overloads that take a string or a JToken with an
 * HttpListenerContext and return a bool.
 */
using System.Net;
using Newtonsoft.Json.Linq;

namespace A {
  internal interface QNI: Pelvedor.ICommandHandler {
    bool R(string I,HttpListenerContext V);
    bool R(JToken I,HttpListenerContext V);
  }
}
