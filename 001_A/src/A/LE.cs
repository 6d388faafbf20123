using Pelvedor;

namespace A
{
	/// <summary>
	/// A page that can be rebound to another item: the name that the copies of the framework in this
	/// folder give <see cref="IAMUpdateable"/> (SCT is UpdateFromApplicationItem), so that the framework's
	/// pager reuses such a page as it reuses its own.
	/// </summary>
	internal interface LE : IAMUpdateable
	{
		void SCT(Pelvedor.ApplicationItem item);

		void IAMUpdateable.UpdateFromApplicationItem(ApplicationItem newItem)
		{
			this.SCT(newItem);
		}
	}
}
