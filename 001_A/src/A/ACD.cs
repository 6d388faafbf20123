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
	internal interface ACD : global::Pelvedor.IDataSource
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

		DateTime global::Pelvedor.IDataSource.DataAge => DRJ;

		event Action global::Pelvedor.IDataSource.DidStartUpdating
		{
			add { JUD += value; }
			remove { JUD -= value; }
		}

		event Action global::Pelvedor.IDataSource.DidStartParsing
		{
			add { DUD += value; }
			remove { DUD -= value; }
		}

		event DataSourceUpdateCompletedEventHandler global::Pelvedor.IDataSource.UpdateCompleted
		{
			add { PJD += value; }
			remove { PJD -= value; }
		}

		event DataSourceUpdateFailedEventHandler global::Pelvedor.IDataSource.UpdateFailed
		{
			add { VUD += value; }
			remove { VUD -= value; }
		}

		bool global::Pelvedor.IDataSource.TryParseDataAsList<T>(out IList<T> list) => VRJ(out list);

		void global::Pelvedor.IDataSource.Update(bool forceRefresh) => KX(forceRefresh);
	}
}
