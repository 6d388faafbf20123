using System;
using System.Globalization;
using global::Android.Views;
using global::Android.Widget;

namespace Pelvedor.Scripting
{
	/// <summary>
	/// What a script sees of one control of a layout: its value as text and whether it is shown.
	/// A caption label linked to the control is shown and hidden with it. Subclasses give the
	/// value of controls whose value is not their text.
	/// </summary>
	[Preserve(AllMembers = true)]
	public class ControlProxy
	{
		protected object view;
		private object label;
		private object labelContainer;

		public ControlProxy(object view)
		{
			this.view = view;
		}

		/// <summary>The control itself.</summary>
		public object View
		{
			get { return view; }
		}

		/// <summary>The control as an Android view; for controls that are their own view.</summary>
		public object MainView
		{
			get { return view as View; }
		}

		/// <summary>The caption label linked to the control, or null.</summary>
		public object Label
		{
			get { return label; }
		}

		/// <summary>
		/// The value as text: a layout control's Value (which a field or text area also shows), else the text of a text view.
		/// </summary>
		public virtual string Value
		{
			get
			{
				var control = view as ILayoutTemplateControl;
				if (control != null)
					return ToText(control.Value);
				var text = view as TextView;
				if (text != null)
					return text.Text;
				return null;
			}
			set
			{
				var control = view as ILayoutTemplateControl;
				if (control != null)
				{
					control.Value = value;
					// A field or text area shows the value it is given, as its typing gives it one.
					if (view is TextView field)
						field.Text = value;
					return;
				}
				var text = view as TextView;
				if (text != null)
					text.Text = value;
			}
		}

		/// <summary>
		/// Shown or gone; hiding takes no room. The caption (and the wrapper that holds both) goes
		/// with the control.
		/// </summary>
		public virtual bool Visible
		{
			get
			{
				var v = view as View;
				return v == null || v.Visibility == ViewStates.Visible;
			}
			set
			{
				var state = value ? ViewStates.Visible : ViewStates.Gone;
				var v = view as View;
				if (v != null)
					v.Visibility = state;
				var l = label as View;
				if (l != null)
					l.Visibility = state;
				var c = labelContainer as View;
				if (c != null)
					c.Visibility = state;
			}
		}

		/// <summary>
		/// Links the caption label and the wrapper that holds the label and the control.
		/// </summary>
		internal void SetLabelControl(object label, object container)
		{
			this.label = label;
			this.labelContainer = container;
		}

		/// <summary>
		/// Called when the layout is torn down, before the view is disposed: drops the link to
		/// the caption. Subclasses also detach what they hooked on the control.
		/// </summary>
		public virtual void Destroy()
		{
			label = null;
			labelContainer = null;
		}

		/// <summary>
		/// Text of a value as scripts see it: numbers and dates in the invariant culture.
		/// </summary>
		internal static string ToText(object value)
		{
			if (value == null)
				return null;
			var formattable = value as IFormattable;
			if (formattable != null)
				return formattable.ToString(null, CultureInfo.InvariantCulture);
			return value.ToString();
		}
	}
}
