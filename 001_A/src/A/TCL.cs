using System;
using System.Collections.Generic;
using Pelvedor;

namespace A
{
	/// <summary>
	/// A data source as the copies of the framework in this folder name it: <see cref="Pelvedor.IDataSource"/> with its
	/// members renamed (GFN the data age, LKL and NKL the start of parsing and of updating, VNL the completed
	/// update, QKL the failed one, QP the update, ZFN reading the data as a list). Each TCL is an
	/// Pelvedor.IDataSource: the framework's members hand on to the renamed ones.
	/// </summary>
	internal interface TCL : Pelvedor.IDataSource
	{
		DateTime GFN { get; }

		event Action LKL;

		event Action NKL;

		event DataSourceUpdateCompletedEventHandler VNL;

		event Pelvedor.DataSourceUpdateFailedEventHandler QKL;

		void QP(bool forceRefresh = false);

		bool ZFN<T>(out IList<T> list);

		DateTime Pelvedor.IDataSource.DataAge
		{
			get { return GFN; }
		}

		event Action Pelvedor.IDataSource.DidStartParsing
		{
			add { LKL += value; }
			remove { LKL -= value; }
		}

		event Action Pelvedor.IDataSource.DidStartUpdating
		{
			add { NKL += value; }
			remove { NKL -= value; }
		}

		event DataSourceUpdateCompletedEventHandler Pelvedor.IDataSource.UpdateCompleted
		{
			add { VNL += value; }
			remove { VNL -= value; }
		}

		event DataSourceUpdateFailedEventHandler Pelvedor.IDataSource.UpdateFailed
		{
			add { QKL += value; }
			remove { QKL -= value; }
		}

		void Pelvedor.IDataSource.Update(bool forceRefresh)
		{
			QP(forceRefresh);
		}

		bool Pelvedor.IDataSource.TryParseDataAsList<T>(out IList<T> list)
		{
			return ZFN(out list);
		}
	}
}
