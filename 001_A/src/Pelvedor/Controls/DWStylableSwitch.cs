/*
 * Provides a toggle switch drawn as a styled button. The on state is the button's Selected flag,
 * which a click flips. Only handlers added through the IDWSwitch interface's ValueChanged event
 * are raised by the click.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using MitaDex;

namespace Pelvedor.Controls
{
	internal class DWStylableSwitch: DWButton, IDWSwitch, ILayoutTemplateControl
	{
		public DWStylableSwitch (IntPtr handle, JniHandleOwnership transfer): base (handle, transfer)
		{
		}
		internal DWStylableSwitch (Context context, IControlDataBinding binding, Style style): base (context, binding, style)
		{
		}
		protected override void HandleClickInternal (object sender, EventArgs e)
		{
			base.HandleClickInternal (sender, e);
			// The base click handling runs first. The state is then flipped, and the interface
			// handlers run only after On has changed.
			On = !On;
			HandleValueChanged (sender, e);
		}
		private event EventHandler _valueChanged;
		event EventHandler IDWSwitch.ValueChanged {
			add {
				_valueChanged += value;
			}
			remove {
				_valueChanged -= value;
			}
		}
		private void HandleValueChanged (object sender, EventArgs e)
		{
			if (_valueChanged != null) {
				_valueChanged (sender, e);
			}
		}
		public event EventHandler ValueChanged;

		public bool On {
			get {
				return Selected;
			}
			set {
				Selected = value;
				// Invalidate redraws the button, so its look follows the new Selected state.
				Invalidate ();
			}
		}
		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				// Both events are unwired and cleared before the base disposal runs, so
				// subscribers are not held after disposal.
				DataExtensions.Unwire (_valueChanged);
				DataExtensions.Unwire (ValueChanged);
				_valueChanged = null;
				ValueChanged = null;
			}
			base.Dispose (disposing);
		}
		#region ILayoutTemplateControl implementation
		IControlDataBinding ILayoutTemplateControl.Binding { get { return Binding; } set { Binding = value; } }

		/// <summary>
		/// This Value is held separately and is never set from the On state.
		/// </summary>
		object ILayoutTemplateControl.Value { get; set; }
		#endregion
	}
}
