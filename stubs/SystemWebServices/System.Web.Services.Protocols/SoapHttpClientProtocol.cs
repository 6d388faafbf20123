// Stand-in for .NET Framework's System.Web.Services.Protocols.SoapHttpClientProtocol: the base of generated SOAP 1.1
// clients. Invoke finds the client's method by name, writes its arguments into a document/literal envelope with
// XmlSerializer (element names and namespaces from [SoapDocumentMethod], [WebServiceBinding] and [XmlElement]),
// posts it to Url with its SOAPAction, and reads the result and out parameters back, or throws the SoapException of a
// fault. The SoapExtensions named by the method's attributes see every stage and may chain their streams.
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace System.Web.Services.Protocols
{
	public partial class SoapHttpClientProtocol : WebClientProtocol
	{
		const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
		const string DefaultNamespace = "http://tempuri.org/";

		public SoapHttpClientProtocol()
		{
		}

		protected object[] Invoke(string methodName, object[] parameters)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (method == null)
				throw new ArgumentException("Method " + methodName + " was not found on " + GetType().Name, nameof(methodName));
			LogicalMethodInfo logicalMethod = new LogicalMethodInfo(method);
			SoapDocumentMethodAttribute soapMethod = method.GetCustomAttribute<SoapDocumentMethodAttribute>() ?? new SoapDocumentMethodAttribute();
			string bindingNamespace = GetType().GetCustomAttribute<WebServiceBindingAttribute>()?.Namespace ?? DefaultNamespace;
			string requestNamespace = soapMethod.RequestNamespace ?? bindingNamespace;
			string responseNamespace = soapMethod.ResponseNamespace ?? bindingNamespace;
			string action = soapMethod.Action ?? bindingNamespace.TrimEnd('/') + "/" + methodName;
			bool bare = soapMethod.ParameterStyle == SoapParameterStyle.Bare;

			List<SoapExtension> extensions = CreateExtensions(logicalMethod);
			SoapClientMessage message = new SoapClientMessage(logicalMethod, Url, action);

			// The request: written through the extensions' streams into the buffer that is sent.
			MemoryStream requestBody = new MemoryStream();
			message.Stage = SoapMessageStage.BeforeSerialize;
			ProcessMessage(extensions, message);
			Stream requestStream = Chain(extensions, requestBody);
			message.Stream = requestStream;
			WriteRequest(requestStream, method, parameters ?? new object[0], soapMethod.RequestElementName ?? methodName, requestNamespace, bare);
			message.Stage = SoapMessageStage.AfterSerialize;
			ProcessMessage(extensions, message);

			byte[] responseBytes = Post(requestBody.ToArray(), action, out HttpStatusCode status, out string reason);

			// The response: read back through the extensions' streams.
			Stream responseStream = Chain(extensions, new MemoryStream(responseBytes));
			message.Stream = responseStream;
			message.Stage = SoapMessageStage.BeforeDeserialize;
			ProcessMessage(extensions, message);
			MemoryStream payload = new MemoryStream();
			responseStream.CopyTo(payload);
			XDocument envelope;
			try
			{
				envelope = XDocument.Load(new MemoryStream(payload.ToArray()));
			}
			catch (XmlException) when (status != HttpStatusCode.OK)
			{
				throw new WebException("The request failed with HTTP status " + (int)status + ": " + reason + ".", WebExceptionStatus.ProtocolError);
			}
			XElement body = envelope.Root?.Element(XName.Get("Body", SoapNamespace));
			if (body == null)
				throw new InvalidOperationException("Client found response content type of 'text/xml', but the response is not a SOAP envelope.");
			XElement fault = body.Element(XName.Get("Fault", SoapNamespace));
			if (fault != null)
				throw ReadFault(fault);
			if (status != HttpStatusCode.OK)
				throw new WebException("The request failed with HTTP status " + (int)status + ": " + reason + ".", WebExceptionStatus.ProtocolError);
			object[] results = soapMethod.OneWay ? new object[0] : ReadResponse(payload.ToArray(), method, soapMethod.ResponseElementName ?? methodName + "Response", responseNamespace, bare);
			message.Stage = SoapMessageStage.AfterDeserialize;
			ProcessMessage(extensions, message);
			return results;
		}

		// Runs Invoke on another thread and hands its results, or its error, to callback on the caller's context.
		protected void InvokeAsync(string methodName, object[] parameters, SendOrPostCallback callback, object userState)
		{
			AsyncOperation operation = AsyncOperationManager.CreateOperation(userState);
			Task.Run(() =>
			{
				object[] results = null;
				Exception error = null;
				try
				{
					results = Invoke(methodName, parameters);
				}
				catch (Exception e)
				{
					error = e;
				}
				operation.PostOperationCompleted(state => callback?.Invoke(state), new InvokeCompletedEventArgs(results, error, false, userState));
			});
		}

		static List<SoapExtension> CreateExtensions(LogicalMethodInfo method)
		{
			List<SoapExtension> extensions = new List<SoapExtension>();
			foreach (SoapExtensionAttribute attribute in method.MethodInfo.GetCustomAttributes<SoapExtensionAttribute>(true).OrderBy(a => a.Priority))
			{
				SoapExtension extension = (SoapExtension)Activator.CreateInstance(attribute.ExtensionType);
				extension.Initialize(extension.GetInitializer(method, attribute));
				extensions.Add(extension);
			}
			return extensions;
		}

		static Stream Chain(List<SoapExtension> extensions, Stream stream)
		{
			foreach (SoapExtension extension in extensions)
				stream = extension.ChainStream(stream);
			return stream;
		}

		static void ProcessMessage(List<SoapExtension> extensions, SoapMessage message)
		{
			bool reading = message.Stage == SoapMessageStage.BeforeDeserialize || message.Stage == SoapMessageStage.AfterDeserialize;
			IEnumerable<SoapExtension> order = reading ? Enumerable.Reverse(extensions) : extensions;
			foreach (SoapExtension extension in order)
				extension.ProcessMessage(message);
		}

		static void WriteRequest(Stream stream, MethodInfo method, object[] values, string elementName, string ns, bool bare)
		{
			XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), CloseOutput = false };
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				writer.WriteStartDocument();
				writer.WriteStartElement("soap", "Envelope", SoapNamespace);
				writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
				writer.WriteAttributeString("xmlns", "xsd", null, "http://www.w3.org/2001/XMLSchema");
				writer.WriteStartElement("Body", SoapNamespace);
				ParameterInfo[] parameters = method.GetParameters().Where(p => !p.IsOut).ToArray();
				XmlReflectionMember[] members = parameters.Select(p => Member(p.Name, p.ParameterType, p)).ToArray();
				XmlMembersMapping mapping = new XmlReflectionImporter().ImportMembersMapping(elementName, ns, members, !bare);
				object[] arguments = parameters.Select((p, i) => i < values.Length ? values[i] : null).ToArray();
				XmlSerializer.FromMappings(new XmlMapping[] { mapping })[0].Serialize(writer, arguments);
				writer.WriteEndElement();
				writer.WriteEndDocument();
			}
			stream.Flush();
		}

		byte[] Post(byte[] request, string action, out HttpStatusCode status, out string reason)
		{
			if (string.IsNullOrEmpty(Url))
				throw new InvalidOperationException("The Url property of " + GetType().Name + " is not set.");
			using (HttpClient http = new HttpClient())
			{
				http.Timeout = Timeout < 0 ? System.Threading.Timeout.InfiniteTimeSpan : TimeSpan.FromMilliseconds(Timeout);
				using (HttpRequestMessage httpRequest = new HttpRequestMessage(HttpMethod.Post, Url))
				{
					httpRequest.Content = new ByteArrayContent(request);
					httpRequest.Content.Headers.ContentType = new MediaTypeHeaderValue("text/xml") { CharSet = "utf-8" };
					httpRequest.Headers.TryAddWithoutValidation("SOAPAction", "\"" + action + "\"");
					HttpResponseMessage response;
					try
					{
						response = http.Send(httpRequest);
					}
					catch (TaskCanceledException e)
					{
						throw new WebException("The operation has timed out", e, WebExceptionStatus.Timeout, null);
					}
					catch (HttpRequestException e)
					{
						throw new WebException(e.Message, e, WebExceptionStatus.ConnectFailure, null);
					}
					using (response)
					{
						status = response.StatusCode;
						reason = response.ReasonPhrase;
						using (MemoryStream body = new MemoryStream())
						{
							response.Content.ReadAsStream().CopyTo(body);
							return body.ToArray();
						}
					}
				}
			}
		}

		static object[] ReadResponse(byte[] payload, MethodInfo method, string elementName, string ns, bool bare)
		{
			List<XmlReflectionMember> members = new List<XmlReflectionMember>();
			if (method.ReturnType != typeof(void))
				members.Add(Member(method.Name + "Result", method.ReturnType, method.ReturnParameter));
			foreach (ParameterInfo parameter in method.GetParameters().Where(p => p.ParameterType.IsByRef))
				members.Add(Member(parameter.Name, parameter.ParameterType, parameter));
			if (members.Count == 0)
				return new object[0];
			XmlMembersMapping mapping = new XmlReflectionImporter().ImportMembersMapping(elementName, ns, members.ToArray(), !bare);
			using (XmlReader reader = XmlReader.Create(new MemoryStream(payload)))
			{
				reader.MoveToContent();
				reader.ReadToDescendant("Body", SoapNamespace);
				reader.ReadStartElement();
				reader.MoveToContent();
				return (object[])XmlSerializer.FromMappings(new XmlMapping[] { mapping })[0].Deserialize(reader);
			}
		}

		// A parameter or the return value as XmlSerializer writes it: its name, its type and its [XmlElement] and the like.
		static XmlReflectionMember Member(string name, Type type, ParameterInfo parameter)
		{
			return new XmlReflectionMember
			{
				MemberName = name,
				MemberType = type.IsByRef ? type.GetElementType() : type,
				XmlAttributes = new XmlAttributes(parameter),
			};
		}

		static SoapException ReadFault(XElement fault)
		{
			string faultString = (string)fault.Element("faultstring") ?? string.Empty;
			string faultActor = (string)fault.Element("faultactor");
			XmlQualifiedName code = XmlQualifiedName.Empty;
			XElement codeElement = fault.Element("faultcode");
			if (codeElement != null)
			{
				string value = codeElement.Value.Trim();
				int colon = value.IndexOf(':');
				string prefix = colon < 0 ? string.Empty : value.Substring(0, colon);
				string local = colon < 0 ? value : value.Substring(colon + 1);
				XNamespace codeNamespace = prefix.Length == 0 ? codeElement.GetDefaultNamespace() : codeElement.GetNamespaceOfPrefix(prefix);
				code = new XmlQualifiedName(local, codeNamespace?.NamespaceName ?? string.Empty);
			}
			XmlNode detail = null;
			XElement detailElement = fault.Element("detail");
			if (detailElement != null)
			{
				XmlDocument document = new XmlDocument();
				detail = document.ReadNode(detailElement.CreateReader());
			}
			return new SoapException(faultString, code, faultActor, detail);
		}
	}
}
