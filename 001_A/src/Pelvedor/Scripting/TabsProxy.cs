namespace Pelvedor.Scripting
{
	/// <summary>
	/// What scripts see of a tab bar: its value is the index of the selected tab.
	/// </summary>
	[Preserve(AllMembers = true)]
	internal class TabsProxy : ControlProxy
	{
		public TabsProxy(DWTabView control)
			: base(control)
		{
		}

		public DWTabView Tabs
		{
			get { return view as DWTabView; }
		}

		public override string Value
		{
			get { return Tabs != null ? ToText(Tabs.SelectedIndex) : null; }
			set
			{
				int index;
				if (Tabs != null && int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out index))
					Tabs.SelectedIndex = index;
			}
		}
	}
}
