using System;
using System.Collections.Generic;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.IDataSource under the names that its copies in this folder give it (OCD, a copy of BaseDataSource,
	/// and the Facebook service): DRJ is DataAge, JUD DidStartUpdating, DUD DidStartParsing, PJD UpdateCompleted,
	/// VUD UpdateFailed, VRJ TryParseDataAsList and KX Update.
	/// </summary>
	internal interface ACD : IDataSource
	{
		DateTime DRJ { get; }

		event Action JUD;

		event Action DUD;

		event DataSourceUpdateCompletedEventHandler PJD;

		event DataSourceUpdateFailedEventHandler VUD;

		bool VRJ<T>(out IList<T> list);

		/// <summary>
		/// forceRefresh asks for an update even when cached data is present.
		/// </summary>
		void KX(bool forceRefresh = false);

		DateTime IDataSource.DataAge => DRJ;

		event Action IDataSource.DidStartUpdating
		{
			add { JUD += value; }
			remove { JUD -= value; }
		}

		event Action IDataSource.DidStartParsing
		{
			add { DUD += value; }
			remove { DUD -= value; }
		}

		event DataSourceUpdateCompletedEventHandler IDataSource.UpdateCompleted
		{
			add { PJD += value; }
			remove { PJD -= value; }
		}

		event DataSourceUpdateFailedEventHandler IDataSource.UpdateFailed
		{
			add { VUD += value; }
			remove { VUD -= value; }
		}

		bool IDataSource.TryParseDataAsList<T>(out IList<T> list) => VRJ(out list);

		void IDataSource.Update(bool forceRefresh) => KX(forceRefresh);
	}
}
