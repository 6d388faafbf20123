using Pelvedor;

namespace A
{
	/// <summary>
	/// A page that can be rebound to another item: the name that other copies of the framework in this
	/// folder give <see cref="IAMUpdateable"/> (DC is UpdateFromApplicationItem; see also <see cref="LE"/>).
	/// </summary>
	internal interface TY : IAMUpdateable
	{
		void DC(Pelvedor.ApplicationItem D);

		void IAMUpdateable.UpdateFromApplicationItem(ApplicationItem newItem)
		{
			this.DC(newItem);
		}
	}
}
