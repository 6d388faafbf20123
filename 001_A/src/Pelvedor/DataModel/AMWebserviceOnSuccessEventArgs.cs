/*
 * Success arguments for a web service call, carrying the result DataSet as passed in; the
 * next-page variant derives from this class.
 */
using System;
using System.Data;

namespace Pelvedor.DataModel;

internal class AMWebserviceOnSuccessEventArgs : EventArgs
{
	#region Public, instance properties.
	internal DataSet ResultData
	{
		get;
		private set;
	}
	#endregion // Public, instance properties.

	#region Constructors and destructor.
	internal AMWebserviceOnSuccessEventArgs(DataSet resultData)
	{
		ResultData = resultData;
	}
	#endregion // Constructors and destructor.
}
