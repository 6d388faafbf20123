using System;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace Pelvedor.IxvoVo
{
	/// <summary>
	/// The SOAP client of the mobile web service (mobilewebservice.asmx). Every call of the app goes
	/// through its single method as a packed request and comes back as a packed reply. The caller names
	/// the call and sets the size of the request before sending; the bytes sent and received are told to
	/// the Transfer handlers, and FireProgress passes a progress step on to the Progress handlers.
	/// </summary>
	[WebServiceBinding(Name = "MobileWebServiceSoap")]
	internal class MobileWebService : SoapHttpClientProtocol
	{
		internal event TransferProgressDelegate Transfer;

		internal event ProgressCallback Progress;

		/// <summary>The name of the call being sent, for the log.</summary>
		internal string Name { get; set; }

		/// <summary>The size of the request being sent, in bytes.</summary>
		internal int ExpectedWrite { get; set; }

		[SoapDocumentMethod]
		public byte[] PelvedorMethod(byte[] dataIn)
		{
			OnTransfer(ExpectedWrite, false);
			object[] results = this.Invoke("PelvedorMethod", new object[] { dataIn });
			var reply = (byte[])results[0];
			OnTransfer(reply == null ? 0 : reply.Length, true);
			return reply;
		}

		internal void FireProgress(int percentage, string message)
		{
			var handler = Progress;
			if (handler != null)
			{
				handler(percentage, message);
			}
		}

		private void OnTransfer(int size, bool reading)
		{
			var handler = Transfer;
			if (handler != null)
			{
				handler(size, size, 0, reading);
			}
		}
	}
}
