using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="DataConnector{T}"/> under the names that other data connectors in this folder (AIK, KIK,
	/// QIK, VQK) give its members, as <see cref="YPL{T}"/> does: HZK makes the data source for an item
	/// (MakeDataSource), YZK gives the key that a data source is kept under (MakeKey).
	/// </summary>
	internal abstract class SPI<T> : DataConnector<T>
	{
		protected abstract T HZK(ApplicationItem item);

		protected virtual string YZK(ApplicationItem item)
		{
			return base.MakeKey(item);
		}

		protected sealed override T MakeDataSource(ApplicationItem properties)
		{
			return HZK(properties);
		}

		protected sealed override string MakeKey(ApplicationItem properties)
		{
			return YZK(properties);
		}
	}
}
