/*
 * Builds a settings row that holds a title and a switch under key KOZ.Z(571764), and keeps the
 * switch state in isChecked across layout binds. Each bind pushes isChecked into the switch. It
 * then hooks the proxy's ValueChanged event, so that a user change updates isChecked and is
 * reported through OnChanged.
 */
using System;
using Pelvedor.Controls;
using Pelvedor.Scripting;

namespace A
{
	internal sealed class SwitchCell : Pelvedor.SettingsRow
	{
		internal SwitchCell (String title, Boolean isOn, String key = null) : base(Pelvedor.SettingsRow.R(Pelvedor.SettingsRow.FC(title) + Pelvedor.SettingsRow.R(KOZ.Z(571764), isOn)), key)
		{
			// isChecked is read in BindLayout and updated on each change, so the switch shows its
			// last value each time the layout is bound.
			OnBindLayout = this.BindLayout;
			isChecked = isOn;
		}

		internal DWSwitch SwitchControl { 
			get { 
				return Layout.GC<DWSwitch> (KOZ.Z(571764));
			}
		}

		private void BindLayout(Pelvedor.LayoutTemplate layout)
		{
			var switchControl = layout.GC<DWSwitch> (KOZ.Z(571764));
			if (switchControl != null) {
				switchControl.Value = isChecked;
				switchControl.UpdateControl ();
			}

			var proxy = layout.OC<SwitchProxy> (KOZ.Z(571764));
			if (proxy != null) {
				proxy.ValueChanged += (object sender, EventArgs e) => {
					if (switchControl != null) {
						Boolean newValue = global::MitaDex.Global.DBBool (switchControl.GetValue ());
						isChecked = newValue;
						// The handler is copied to a local so that the value checked for null is
						// the same one that is invoked.
						var onChangedHandler = OnChanged;
						if (onChangedHandler != null) {
							onChangedHandler (newValue);
						}
					}
				};
			}
		}

		internal Action<Boolean> OnChanged {
			get { return changedHandler; }
			set{ changedHandler = value; }
		}

		private Boolean isChecked;
		 
		private Action<Boolean> changedHandler;
	}
}
