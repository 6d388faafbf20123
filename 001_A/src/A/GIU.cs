/*
 * Caches one item per string key, matched case-insensitively, built from an application item by
 * the subclass: TZI asks YVI for the key and calls TVI only on a cache miss.
 */
namespace A
{
	abstract class GIU<TItem>
	{
		protected abstract TItem TVI(Pelvedor.ApplicationItem item);
		protected virtual string YVI(Pelvedor.ApplicationItem item) => string.Empty;
		private System.Collections.Generic.Dictionary<string, TItem> items =
			new System.Collections.Generic.Dictionary<string, TItem>
			(System.StringComparer.InvariantCultureIgnoreCase);
		internal TItem TZI(Pelvedor.ApplicationItem item)
		{
			if(this is Pelvedor.ISupportsApplicationItem handler)
				handler.ApplicationItem = item;
			string key;
			try
			{
				key = this.YVI(item);
			}
			catch(System.Exception e)
			{
				ZWI.C(WEB.U(135491), this.GetType().Name, e);
				return default(TItem);
			}
			if(string.IsNullOrEmpty(key))
				return default(TItem);
			if(!this.items.TryGetValue(key, out var result))
			{
				// A null result is not stored, so TVI runs again on the next call with the same
				// key.
				result = this.TVI(item);
				if(result != null)
					this.items.Add(key, result);
			}
			if(this.items.Count < 1)
				return default(TItem);
			return result;
		}
	}
}
