using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Linq;
using System.Xml.Serialization;
using Xunit;

namespace Tests.Outside
{
	// The SOAP 1.1 client that generated web service clients derive from, against a one-request server on 127.0.0.1.
	public class SoapHttpClientProtocolTests
	{
		const string Ns = "http://example.org/mobile/";
		const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";

		[WebServiceBinding(Name = "MobileWebServiceSoap", Namespace = Ns)]
		sealed class MobileClient : SoapHttpClientProtocol
		{
			[SoapDocumentMethod(Ns + "Exchange", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
			[return: XmlElement(DataType = "base64Binary")]
			public byte[] Exchange([XmlElement(DataType = "base64Binary")] byte[] data, int version)
			{
				return (byte[])Invoke("Exchange", new object[] { data, version })[0];
			}
		}

		sealed class Server : IDisposable
		{
			readonly HttpListener listener = new HttpListener();
			readonly Task<(string Action, string Body)> request;

			public Server(int status, Func<XDocument, string> respond)
			{
				int port;
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				Url = "http://127.0.0.1:" + port + "/MobileWebService.asmx";
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.Start();
				request = Task.Run(() =>
				{
					HttpListenerContext context = listener.GetContext();
					string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
					byte[] answer = Encoding.UTF8.GetBytes(respond(XDocument.Parse(body)));
					context.Response.StatusCode = status;
					context.Response.ContentType = "text/xml; charset=utf-8";
					context.Response.OutputStream.Write(answer, 0, answer.Length);
					context.Response.Close();
					return (context.Request.Headers["SOAPAction"], body);
				});
			}

			public string Url { get; }

			public (string Action, string Body) Request
			{
				get { return request.Result; }
			}

			public void Dispose()
			{
				listener.Close();
			}
		}

		static string Envelope(string body)
		{
			return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNs + "\"><soap:Body>" + body + "</soap:Body></soap:Envelope>";
		}

		[Fact]
		public void InvokeSendsTheArgumentsAndReturnsTheResult()
		{
			using (Server server = new Server(200, request =>
			{
				XElement call = request.Root.Element(XName.Get("Body", SoapNs)).Element(XName.Get("Exchange", Ns));
				byte[] data = Convert.FromBase64String(call.Element(XName.Get("data", Ns)).Value);
				string version = call.Element(XName.Get("version", Ns)).Value;
				string result = Convert.ToBase64String(data.Reverse().Concat(Encoding.ASCII.GetBytes(version)).ToArray());
				return Envelope("<ExchangeResponse xmlns=\"" + Ns + "\"><ExchangeResult>" + result + "</ExchangeResult></ExchangeResponse>");
			}))
			{
				MobileClient client = new MobileClient { Url = server.Url, Timeout = 10000 };

				byte[] result = client.Exchange(new byte[] { 1, 2, 3 }, 7);

				Assert.Equal(new byte[] { 3, 2, 1, (byte)'7' }, result);
				Assert.Equal("\"" + Ns + "Exchange\"", server.Request.Action);
			}
		}

		[Fact]
		public void AFaultThrowsSoapExceptionWithItsCodeAndMessage()
		{
			using (Server server = new Server(500, request => Envelope("<soap:Fault><faultcode>soap:Server</faultcode><faultstring>Session expired</faultstring></soap:Fault>")))
			{
				MobileClient client = new MobileClient { Url = server.Url };

				SoapException fault = Assert.Throws<SoapException>(() => client.Exchange(new byte[] { 1 }, 1));

				Assert.Equal("Session expired", fault.Message);
				Assert.Equal(SoapException.ServerFaultCode, fault.Code);
			}
		}
	}
}
