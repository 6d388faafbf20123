/*
 * Holds an application item. H passes that item to WE.XU only after base.H returns true, and it
 * returns false when the item is null.
 */
namespace A
{
	sealed class ItemLinkButton : GLB
	{
		private Pelvedor.ApplicationItem item;
		
		public ItemLinkButton (string Name, Pelvedor.ApplicationItem item, string Icon = null) : base (Name, Icon)
		{
			this.item = item;
		}
		
		public ItemLinkButton (string Name, string Name2, Pelvedor.ApplicationItem item, string Icon = null) : base (Name, Name2, Icon, true)
		{
			this.item = item;
		}
		
		public override bool X {
			get {
				return true;
			}
		}
		
		public override bool H ()
		{
			if (base.H ()) {
				if (item != null) {
					WE.XU (item, null, null);
					return true;
				}
			}
			return false;
		}
	}
}
