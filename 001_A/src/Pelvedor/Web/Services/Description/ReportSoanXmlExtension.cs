using System;
using System.Web.Services.Protocols;
using System.IO;

namespace Pelvedor.Web.Services.Description
{
	/// <summary>
	/// SOAP extension that buffers each request and response in a memory stream so both can be
	/// routed through HttpFileHandler.
	/// </summary>
	internal sealed class ReportSoanXmlExtension : SoapExtension
	{
		private Stream oldStream;
		private MemoryStream newStream;
		private string custUrl = string.Empty;


		public ReportSoanXmlExtension()
		{
		}
		public override System.IO.Stream ChainStream(System.IO.Stream stream)
		{
            // For the invalid-URL marker the stream is not chained, and ProcessMessage returns
            // before touching the unset streams.
            if (custUrl == "INVALID_CMS_URL")
            {
                var ex = DiagLog.LogErrorFormat("Invalid CMS Service URL", new object[0]);
                return stream;
            }
			// The framework now writes into newStream; oldStream is the real transport stream, and
			// the stage handlers copy between the two.
			oldStream = stream;
			newStream = new MemoryStream();
			return newStream;
		}

		public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
		{
			return attribute;
		}

		public override object GetInitializer(Type serviceType)
		{
			return typeof(ReportSoanXmlExtension);
		}

		public override void Initialize(object initializer)
		{
			// Only a CustomLocationExtensionAttribute initializer sets the alternate URL.
			// Otherwise custUrl stays empty, which is not the invalid marker.
			var extension = initializer as CustomLocationExtensionAttribute;
			if (extension is object)
				custUrl = extension.AlternateUrl;
		}

		/// <summary>
		/// Looks at incoming messages and fixes the original stream then 
		/// recopies the stream so the webservices processes the message
		/// </summary>
		/// <param name="message"></param>
		public override void ProcessMessage(System.Web.Services.Protocols.SoapMessage message)
		{
			if (custUrl == "INVALID_CMS_URL")
				return;
			switch (message.Stage)
			{
				case SoapMessageStage.BeforeSerialize:
					break;
				case SoapMessageStage.AfterSerialize:
					AfterSerialize(message);
					break;
				case SoapMessageStage.BeforeDeserialize:
					BeforeDeserialize(message);
					break;
				case SoapMessageStage.AfterDeserialize:
					break;
				default:
					throw new Exception("invalid stage");
			}
		}
		private void AfterSerialize(SoapMessage message)
		{
			// The serialized request sits in our local memory stream;
			// copy it into the original stream so it is sent
			newStream.Position = 0;

			// An empty or null custUrl falls back to the message URL.
			if (custUrl != "INVALID_CMS_URL")
				HttpFileHandler.CopyOutgoing(newStream, oldStream, new Uri(string.IsNullOrEmpty(custUrl) ? message.Url : custUrl));
			else
				Copy(newStream, oldStream);

			// Rewound so the buffered request can be read again from the start.
			newStream.Position = 0;
		}

		private void BeforeDeserialize(SoapMessage message)
		{
			// After the web service call is made and the response comes in
			// the oldStream variable (which got passed in by ChainStream), will contain
			// the response from the Webservice (a SOAP/XML packet)

			using (var localStream = new MemoryStream())
			{
				newStream.Position = 0;
				// The whole response is buffered before being replayed into newStream.
				Copy(oldStream, localStream);

				// Let's copy the local stream back into our working stream
				// to make sure the SoapExtension processes the message
				// as we requested
				localStream.Position = 0;
				// Copy Local stream back to WORKING stream
				if (custUrl != "INVALID_CMS_URL")
				{
					try
					{
						HttpFileHandler.CopyIncoming(localStream, newStream, new Uri(string.IsNullOrEmpty(custUrl) ? message.Url : custUrl));
					}
					catch
					{
						// If the custom copy fails, the raw response is copied unchanged from the
						// start of the buffer.
						localStream.Position = 0;
						Copy(localStream, newStream);
					}
				}
				else
					Copy(localStream, newStream);
				// Rewound so deserialization reads the response from the first byte.
				newStream.Position = 0;
			}
		}


		/// <summary>
		/// Helper function to simple copy one stream to another
		/// </summary>
		/// <param name="Input">Stream to copy from</param>
		/// <param name="Output">Stream to copy to</param>
		private static void Copy(Stream Input, Stream Output)
		{
			// Copies in 32 KB (0x8000) chunks until Read returns 0.
			var bytes = new byte[0x8000];
			int length;
			while ((length = Input.Read(bytes, 0, bytes.Length)) > 0)
			{
				// Copy from the input stream to the output stream
				Output.Write(bytes, 0, length);
			}
		}
	}
}
