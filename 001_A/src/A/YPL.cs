using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="DataConnector{T}"/> under the names that the data connectors in this folder give its
	/// members: RKN makes the data source for an item (MakeDataSource), CKN gives the key that a data source
	/// is kept under (MakeKey; empty, as in the framework, means none is kept).
	/// </summary>
	internal abstract class YPL<T> : DataConnector<T>
	{
		protected abstract T RKN(ApplicationItem item);

		protected virtual string CKN(ApplicationItem item)
		{
			return base.MakeKey(item);
		}

		protected sealed override T MakeDataSource(ApplicationItem properties)
		{
			return RKN(properties);
		}

		protected sealed override string MakeKey(ApplicationItem properties)
		{
			return CKN(properties);
		}
	}
}
