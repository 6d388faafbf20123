using System;
using System.Data;
using Pelvedor;

namespace A
{
	/// <summary>
	/// The client of the mobile web service as the copies of the framework in this folder name it (A/HHU
	/// implements it; SBI, the copy of MitaDexManager, is handed one): Pelvedor.IPelvedorService under
	/// other names, of a version without the account deletion. U is Start, I Login (by token, or by user),
	/// R GetApplications, Q GetDesignerInfo, V GetModifieds, D GetApplicationContentUpdates, G
	/// GetApplicationStructureUpdates; Z is the Transfer event, Y the Progress event.
	/// </summary>
	internal interface XHU
	{
		event TransferProgressDelegate Z;

		event ProgressCallback Y;

		void U(string url);

		DataSet I(string loginToken, string loginId, string deviceCode);

		DataSet I(Guid userId, string deviceCode);

		DataSet R(Guid userId, ulong modified, bool getAllApps = false);

		DataSet Q(ulong modified);

		DataSet V(string drawingNumber);

		DataSet D(string drawingNumber, ulong modified);

		DataSet G(string drawingNumber, ulong modified);
	}
}
