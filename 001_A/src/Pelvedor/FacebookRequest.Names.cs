using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The Facebook request as the data source that A/A.cs's Facebook providers hand out (A.TCL, IDataSource under the
	/// names of A's copies): each name hands on to the request's own member (A.ACD's names of IDataSource). IDataSource
	/// is reached through both, so its members are settled here on the ACD ones.
	/// </summary>
	internal sealed partial class FacebookRequest<D> : A.TCL
	{
		public DateTime GFN => DRJ;

		public event Action LKL { add { DUD += value; } remove { DUD -= value; } }

		public event Action NKL { add { JUD += value; } remove { JUD -= value; } }

		public event DataSourceUpdateCompletedEventHandler VNL { add { PJD += value; } remove { PJD -= value; } }

		public event DataSourceUpdateFailedEventHandler QKL { add { VUD += value; } remove { VUD -= value; } }

		public void QP(bool forceRefresh = false) => KX(forceRefresh);

		public bool ZFN<T>(out IList<T> list) => VRJ(out list);

		DateTime IDataSource.DataAge => DRJ;

		event Action IDataSource.DidStartParsing { add { DUD += value; } remove { DUD -= value; } }

		event Action IDataSource.DidStartUpdating { add { JUD += value; } remove { JUD -= value; } }

		event DataSourceUpdateCompletedEventHandler IDataSource.UpdateCompleted { add { PJD += value; } remove { PJD -= value; } }

		event DataSourceUpdateFailedEventHandler IDataSource.UpdateFailed { add { VUD += value; } remove { VUD -= value; } }

		bool IDataSource.TryParseDataAsList<T>(out IList<T> list) => VRJ(out list);

		void IDataSource.Update(bool forceRefresh) => KX(forceRefresh);
	}
}
