// Part of the app builder's server stand-in (stubs/AppServer): the HTTP side. It answers the SOAP 1.1 calls of the
// mobile web service (mobilewebservice.asmx, PelvedorMethod) and the usage web service (usagewebservice.asmx,
// GetContentUpdate), whose single byte[] argument and result are data sets in the app's data stream format, and hands
// the other paths to the update, image, document and API handlers.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using MitaDex;

namespace AppServer
{
	internal sealed class Server : IDisposable
	{
		const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
		const string Tempuri = "http://tempuri.org/";

		readonly HttpListener listener = new HttpListener();
		readonly MobileService mobile;
		readonly UsageService usage;
		readonly Api api;
		readonly Files files;
		readonly ExternalLogin logins;

		internal Server(int port, string folder, TextWriter log)
		{
			Port = port;
			Log = log;
			Apps = new AppFolder(folder);
			mobile = new MobileService(this);
			usage = new UsageService(this);
			api = new Api(this);
			files = new Files(this);
			Hubs = new Hubs(this);
			logins = new ExternalLogin(this);
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		internal int Port { get; }

		internal TextWriter Log { get; }

		internal AppFolder Apps { get; }

		internal Store Store { get; } = new Store();

		/// <summary>The live hubs (SignalR 2): the poll's votingHub and the live view's liveViewHub.</summary>
		internal Hubs Hubs { get; }

		/// <summary>The address of the mobile web service, as the app's settings name it (InternalConfiguration's url).</summary>
		internal string Url => "http://127.0.0.1:" + Port + "/mobilewebservice.asmx";

		internal void Start()
		{
			listener.Start();
			Task.Run(Listen);
		}

		public void Dispose()
		{
			listener.Close();
		}

		internal void Write(string format, params object[] args)
		{
			lock (Log)
				Log.WriteLine(format, args);
		}

		async Task Listen()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync();
				}
				catch (Exception) when (!listener.IsListening)
				{
					return;
				}
				catch (HttpListenerException)
				{
					continue;
				}
				_ = Task.Run(() => Handle(context));
			}
		}

		void Handle(HttpListenerContext context)
		{
			var request = context.Request;
			var response = context.Response;
			try
			{
				var path = request.Url.AbsolutePath;
				if (request.HttpMethod == "POST" && path.EndsWith("mobilewebservice.asmx", StringComparison.OrdinalIgnoreCase))
					Answer(context, "PelvedorMethod", call => mobile.Handle(call));
				else if (request.HttpMethod == "POST" && path.EndsWith("usagewebservice.asmx", StringComparison.OrdinalIgnoreCase))
					Answer(context, "GetContentUpdate", call => usage.Handle(call));
				else if (!files.Handle(context) && !api.Handle(context) && !Hubs.Handle(context) && !logins.Handle(context))
					Send(response, 404, "text/plain", Encoding.UTF8.GetBytes("Not found: " + path));
			}
			catch (Exception e)
			{
				Write("error: {0} {1}: {2}", request.HttpMethod, request.Url.AbsolutePath, e.Message);
				try
				{
					Send(response, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>Reads the SOAP call's data set, lets the service answer it and writes the answer back, or a fault.</summary>
		void Answer(HttpListenerContext context, string method, Func<Call, Reply> service)
		{
			var envelope = XDocument.Load(context.Request.InputStream);
			var dataIn = envelope.Descendants().First(e => e.Name.LocalName == "dataIn");
			var data = new DataSet();
			using (var input = new MemoryStream(Convert.FromBase64String(dataIn.Value)))
				DataStreamConverter.StreamToDataTable(input, data);
			var call = new Call(data);
			XElement body;
			int status = 200;
			try
			{
				var reply = service(call) ?? throw new InvalidOperationException("The server does not answer " + call.Name + ".");
				using (var output = new MemoryStream())
				{
					DataStreamConverter.DataTableToStream(reply.Data, output, true);
					body = new XElement(XName.Get(method + "Response", Tempuri),
						new XElement(XName.Get(method + "Result", Tempuri), Convert.ToBase64String(output.ToArray())));
				}
				Write("{0}: {1}", method == "PelvedorMethod" ? "mobile" : "usage", call.Name);
			}
			catch (Exception e)
			{
				Write("{0}: {1} failed: {2}", method == "PelvedorMethod" ? "mobile" : "usage", call.Name, e.Message);
				status = 500;
				body = new XElement(XName.Get("Fault", Soap), new XElement("faultcode", "soap:Server"), new XElement("faultstring", e.Message));
			}
			var document = new XDocument(new XElement(XName.Get("Envelope", Soap), new XAttribute(XNamespace.Xmlns + "soap", Soap),
				new XElement(XName.Get("Body", Soap), body)));
			Send(context.Response, status, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(document.ToString(SaveOptions.DisableFormatting)));
		}

		internal static void Send(HttpListenerResponse response, int status, string type, byte[] body)
		{
			response.StatusCode = status;
			response.ContentType = type;
			response.ContentLength64 = body.Length;
			response.OutputStream.Write(body, 0, body.Length);
			response.Close();
		}
	}
}
