using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="DataConnector{T}"/> under the names that the data connectors XRM, ZRM, PRM, IRM, SRM and GRM give
	/// its members: NUM makes the data source for an item (MakeDataSource), IUM gives the key that a data source is
	/// kept under (MakeKey; empty, as in the framework, means none is kept) and NZM hands out the kept or new source
	/// for an item (GetDataSource).
	/// </summary>
	internal abstract class AMD<T> : DataConnector<T>
	{
		protected abstract T NUM(ApplicationItem item);

		protected virtual string IUM(ApplicationItem item)
		{
			return base.MakeKey(item);
		}

		internal T NZM(ApplicationItem item)
		{
			return GetDataSource(item);
		}

		protected sealed override T MakeDataSource(ApplicationItem properties)
		{
			return NUM(properties);
		}

		protected sealed override string MakeKey(ApplicationItem properties)
		{
			return IUM(properties);
		}
	}
}
