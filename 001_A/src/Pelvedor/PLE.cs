namespace Pelvedor
{
	/// <summary>
	/// <see cref="DataConnector{T}"/> under the names that the photo, blog and Facebook connectors (the ...Action
	/// classes) give its members: WPL makes the data source for an item (MakeDataSource), BPL gives the key that a
	/// data source is kept under (MakeKey; empty, as in the framework, means none is kept).
	/// </summary>
	internal abstract class PLE<T> : DataConnector<T>
	{
		protected abstract T WPL(ApplicationItem node);

		protected virtual string BPL(ApplicationItem node)
		{
			return base.MakeKey(node);
		}

		protected sealed override T MakeDataSource(ApplicationItem properties)
		{
			return WPL(properties);
		}

		protected sealed override string MakeKey(ApplicationItem properties)
		{
			return BPL(properties);
		}
	}
}
