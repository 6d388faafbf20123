using System.Linq;

namespace Pelvedor.Scripting
{
	/// <summary>
	/// What scripts see of the screen as "screen": its item, the list it shows and the item
	/// chosen, the busy indicator, and the check and reset of its input fields.
	/// </summary>
	[Preserve(AllMembers = true)]
	internal class ScreenProxy
	{
		private readonly object screen;

		public ScreenProxy(object screen)
		{
			this.screen = screen;
		}

		/// <summary>The screen (a widget or an activity).</summary>
		public object Screen
		{
			get { return screen; }
		}

		private WidgetBase Widget
		{
			get { return screen as WidgetBase; }
		}

		/// <summary>The application item the screen shows.</summary>
		public ApplicationItem ApplicationItem
		{
			get
			{
				var holder = screen as ISupportsApplicationItem;
				return holder != null ? holder.ApplicationItem : null;
			}
		}

		/// <summary>The content item the screen shows.</summary>
		public CMSListContent CurrentItem
		{
			get { return Widget != null ? Widget.ActiveCMSListContentItem : null; }
		}

		/// <summary>The list item chosen on the screen.</summary>
		public CMSListContent SelectedItem
		{
			get { return Widget != null ? Widget.SelectedItem : null; }
		}

		/// <summary>
		/// The list the screen's widget gives to scripts (its "DataList" script property).
		/// </summary>
		public object DataList
		{
			get
			{
				var item = ApplicationItem;
				if (item == null || item.ControllerType == null)
					return null;
				var getter = item.ControllerType.FindScriptProp("DataList", false);
				if (getter == null)
					return null;
				return getter.Invoke(getter.IsStatic ? null : screen, getter.IsStatic ? new object[] { item } : new object[0]);
			}
		}

		private System.Collections.Generic.IEnumerable<IInputControl> InputControls
		{
			get
			{
				var layout = Widget != null ? Widget.BaseLayoutTemplate : null;
				if (layout == null || layout.InputControls == null)
					return Enumerable.Empty<IInputControl>();
				return layout.InputControls.Where(control => control != null);
			}
		}

		/// <summary>
		/// Checks every input field (all of them, so each shows its own error); true when all
		/// are valid.
		/// </summary>
		public bool Validate()
		{
			bool valid = true;
			foreach (var control in InputControls.ToList())
				valid &= control.Validate();
			return valid;
		}

		/// <summary>Clears every input field.</summary>
		public void Reset()
		{
			foreach (var control in InputControls.ToList())
				control.Reset();
		}

		public void ShowActivityIndicator()
		{
			if (Widget != null)
				Widget.ShowActivityIndicator();
		}

		public void HideActivityIndicator()
		{
			if (Widget != null)
				Widget.HideActivityIndicator();
		}
	}
}
