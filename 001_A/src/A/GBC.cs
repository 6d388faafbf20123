using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="DataConnector{T}"/> under the names that the data connector copies give its members:
	/// QMB makes the data source for an item (MakeDataSource), NMB gives the key that a data source is
	/// kept under (MakeKey; empty, as in the framework, means none is kept).
	/// </summary>
	internal abstract class GBC<T> : DataConnector<T>
	{
		protected abstract T QMB(ApplicationItem item);

		protected virtual string NMB(ApplicationItem item)
		{
			return base.MakeKey(item);
		}

		protected sealed override T MakeDataSource(ApplicationItem properties)
		{
			return QMB(properties);
		}

		protected sealed override string MakeKey(ApplicationItem properties)
		{
			return NMB(properties);
		}
	}
}
