using System;

using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Pelvedor.IoC;
using Pelvedor.Services;
using MitaDex;

namespace Pelvedor.Controls
{
	/// <summary>
	/// The layouts' on/off switch. Value is the switch's state as a bool: set it and call UpdateControl
	/// to show it; a flip by the user updates Value, writes it to the bound web-service parameter and
	/// raises ValueChanged. With osStyle the switch keeps the system look, else its track takes
	/// ActiveColor while on.
	/// </summary>
	internal class DWSwitch : global::Android.Widget.Switch, IDWSwitch, IInputControl, ILayoutTemplateControl
	{
		private readonly bool osStyle;
		private Color activeColor;
		private bool hasActiveColor;
		private bool disposed;

		public DWSwitch(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

		internal DWSwitch(Context context, bool osStyle) : base(context)
		{
			this.osStyle = osStyle;
			Value = false;
			CheckedChange += HandleCheckedChange;
		}

		private void HandleCheckedChange(object sender, CheckedChangeEventArgs e)
		{
			Value = e.IsChecked;
			ApplyActiveColor();
			Bind();
			ValueChanged?.Invoke(this, EventArgs.Empty);
		}

		internal Color ActiveColor
		{
			get { return activeColor; }
			set
			{
				activeColor = value;
				hasActiveColor = true;
				ApplyActiveColor();
			}
		}

		private void ApplyActiveColor()
		{
			if (osStyle || !hasActiveColor)
				return;

			TrackDrawable = Checked ? new ColorDrawable(activeColor) : null;
		}

		/// <summary>
		/// Shows Value (read as a bool) as the switch's state.
		/// </summary>
		internal void UpdateControl()
		{
			Checked = Global.DBBool(Value);
			ApplyActiveColor();
		}

		#region IDWSwitch

		public bool On
		{
			get { return Checked; }
			set { Checked = value; }
		}

		public event EventHandler ValueChanged;

		#endregion

		#region ILayoutTemplateControl

		public IControlDataBinding Binding { get; set; }

		public object Value { get; set; }

		public event Action OnDispose;

		#endregion

		#region IInputControl

		public bool IsRequired { get; set; }

		public string DataType { get; set; }

		public DataModel.WSInputParameter ParameterBinding { get; set; }

		public void Bind()
		{
			if (ParameterBinding != null)
			{
				Validate();
				ParameterBinding.SetValue(GetValue(), false);
			}
		}

		public bool Validate()
		{
			return ServiceLocator.Default.Resolve<IValidationService>().IsValid(this);
		}

		public bool Validate(out string errorMessage)
		{
			errorMessage = string.Empty;
			return Validate();
		}

		public void Reset()
		{
			Value = false;
			UpdateControl();
		}

		public object GetValue()
		{
			return Checked;
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && !disposed)
			{
				disposed = true;
				ValueChanged = null;
				OnDispose?.Invoke();
				OnDispose = null;
			}
			base.Dispose(disposing);
		}
	}
}
