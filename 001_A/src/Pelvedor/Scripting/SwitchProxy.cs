using System;
using Pelvedor.Controls;

namespace Pelvedor.Scripting
{
	/// <summary>
	/// What scripts see of an on/off switch: On, and as value "true" or "false". ValueChanged is
	/// raised when the switch is turned.
	/// </summary>
	[Preserve(AllMembers = true)]
	internal class SwitchProxy : ControlProxy
	{
		public SwitchProxy(IDWSwitch control)
			: base(control)
		{
		}

		public IDWSwitch Switch
		{
			get { return view as IDWSwitch; }
		}

		public bool On
		{
			get { return Switch != null && Switch.On; }
			set
			{
				if (Switch != null)
					Switch.On = value;
			}
		}

		public override string Value
		{
			get { return On ? "true" : "false"; }
			set { On = ScriptValues.IsTrue(value); }
		}

		public event EventHandler ValueChanged
		{
			add
			{
				if (Switch != null)
					Switch.ValueChanged += value;
			}
			remove
			{
				if (Switch != null)
					Switch.ValueChanged -= value;
			}
		}
	}
}
