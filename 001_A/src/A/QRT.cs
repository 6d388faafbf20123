using System;
using System.Collections.Generic;
using Pelvedor;

namespace A
{
	/// <summary>
	/// A data source as EFT and CBT (the copies of BaseDataSource) and their users name it: <see cref="Pelvedor.IDataSource"/>
	/// with its members renamed (TKT the data age, ZSJ and HSJ the start of parsing and of updating, PSJ the completed
	/// update, WSJ the failed one, EM the update, UKT reading the data as a list). Each QRT is an Pelvedor.IDataSource:
	/// the framework's members hand on to the renamed ones.
	/// </summary>
	internal interface QRT : Pelvedor.IDataSource
	{
		DateTime TKT { get; }

		event Action ZSJ;

		event Action HSJ;

		event Pelvedor.DataSourceUpdateCompletedEventHandler PSJ;

		event Pelvedor.DataSourceUpdateFailedEventHandler WSJ;

		void EM(bool forceRefresh = false);

		bool UKT<T>(out IList<T> list);

		DateTime Pelvedor.IDataSource.DataAge
		{
			get { return TKT; }
		}

		event Action Pelvedor.IDataSource.DidStartParsing
		{
			add { ZSJ += value; }
			remove { ZSJ -= value; }
		}

		event Action Pelvedor.IDataSource.DidStartUpdating
		{
			add { HSJ += value; }
			remove { HSJ -= value; }
		}

		event DataSourceUpdateCompletedEventHandler Pelvedor.IDataSource.UpdateCompleted
		{
			add { PSJ += value; }
			remove { PSJ -= value; }
		}

		event DataSourceUpdateFailedEventHandler Pelvedor.IDataSource.UpdateFailed
		{
			add { WSJ += value; }
			remove { WSJ -= value; }
		}

		void Pelvedor.IDataSource.Update(bool forceRefresh)
		{
			EM(forceRefresh);
		}

		bool Pelvedor.IDataSource.TryParseDataAsList<T>(out IList<T> list)
		{
			return UKT(out list);
		}
	}
}
