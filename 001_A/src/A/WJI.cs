using System;
using System.Collections.Generic;
using Pelvedor;

namespace A
{
	/// <summary>
	/// A data source as NWI, IPI and the content module providers (GIU&lt;WJI&gt;) name it: <see cref="Pelvedor.IDataSource"/>
	/// with its members renamed (SKI the data age, LXU and QXU the start of parsing and of updating, BXU the completed
	/// update, RXU the failed one, AY the update, PKI reading the data as a list). Each WJI is an Pelvedor.IDataSource:
	/// the framework's members hand on to the renamed ones.
	/// </summary>
	internal interface WJI : Pelvedor.IDataSource
	{
		DateTime SKI { get; }

		event Action LXU;

		event Action QXU;

		event Pelvedor.DataSourceUpdateCompletedEventHandler BXU;

		event IAI RXU;

		void AY(bool force = false);

		bool PKI<N>(out IList<N> items);

		DateTime Pelvedor.IDataSource.DataAge
		{
			get { return SKI; }
		}

		event Action Pelvedor.IDataSource.DidStartParsing
		{
			add { LXU += value; }
			remove { LXU -= value; }
		}

		event Action Pelvedor.IDataSource.DidStartUpdating
		{
			add { QXU += value; }
			remove { QXU -= value; }
		}

		event DataSourceUpdateCompletedEventHandler Pelvedor.IDataSource.UpdateCompleted
		{
			add { BXU += value; }
			remove { BXU -= value; }
		}

		event DataSourceUpdateFailedEventHandler Pelvedor.IDataSource.UpdateFailed
		{
			add { RXU += value == null ? null : new IAI(value); }
			remove { RXU -= value == null ? null : new IAI(value); }
		}

		void Pelvedor.IDataSource.Update(bool forceRefresh)
		{
			AY(forceRefresh);
		}

		bool Pelvedor.IDataSource.TryParseDataAsList<T>(out IList<T> list)
		{
			return PKI(out list);
		}
	}
}
