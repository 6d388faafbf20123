using Pelvedor;

namespace A
{
	/// <summary>
	/// <see cref="DataConnector{T}"/> under the names that the data connectors QYL, AYL, DNL, LNL and WYL give its
	/// members: AG makes the data source for an item (MakeDataSource), WG gives the key that a data source is kept
	/// under (MakeKey; empty, as in the framework, means none is kept).
	/// </summary>
	internal abstract class CLF<T> : DataConnector<T>
	{
		protected abstract T AG(ApplicationItem widget);

		protected virtual string WG(ApplicationItem widget)
		{
			return base.MakeKey(widget);
		}

		protected sealed override T MakeDataSource(ApplicationItem properties)
		{
			return AG(properties);
		}

		protected sealed override string MakeKey(ApplicationItem properties)
		{
			return WG(properties);
		}
	}
}
