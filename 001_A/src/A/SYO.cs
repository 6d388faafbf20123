using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="DataConnector{T}"/> under the names that the Facebook, Flickr and Picasa data connectors in
	/// this folder give its members, as <see cref="YPL{T}"/> does: TZY makes the data source for an item
	/// (MakeDataSource), AZY gives the key that a data source is kept under (MakeKey).
	/// </summary>
	internal abstract class SYO<T> : DataConnector<T>
	{
		protected abstract T TZY(ApplicationItem settings);

		protected virtual string AZY(ApplicationItem settings)
		{
			return base.MakeKey(settings);
		}

		protected sealed override T MakeDataSource(ApplicationItem properties)
		{
			return TZY(properties);
		}

		protected sealed override string MakeKey(ApplicationItem properties)
		{
			return AZY(properties);
		}
	}
}
