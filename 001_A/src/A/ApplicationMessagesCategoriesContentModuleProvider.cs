/*
 * Registers a provider under "MessagesCategories" whose YVI formats the item's id into a string
 * and whose TVI returns a new IPI built from a cache-id callback and two fixed strings; the
 * callback always yields the same string.
 */
namespace A
{
	[RCU("MessagesCategories")]
	internal sealed class ApplicationMessagesCategoriesContentModuleProvider: GIU<WJI>, HD
	{
		public ApplicationMessagesCategoriesContentModuleProvider ()
		{
		}
		public Pelvedor.ApplicationItem ApplicationItem {
			get ;
			set;
		}
		protected override string YVI (Pelvedor.ApplicationItem item)
		{
			return string.Format(WEB.U(565609), item.Id.ToString(WEB.U(224498)));
		}
		protected override WJI TVI (Pelvedor.ApplicationItem item)
		{
			return new IPI(VisualDataSourceCacheIdHandler, WEB.U(565638), WEB.U(565683));
		}
		private string VisualDataSourceCacheIdHandler()
		{
			return WEB.U(565774);
		}
	}
}
