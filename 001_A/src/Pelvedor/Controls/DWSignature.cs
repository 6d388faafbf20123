using System;
using System.Threading.Tasks;

using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MitaDex;

using XColor = Android.Graphics.Color;
using Valvonix.Signature.Droid;

namespace Pelvedor.Controls
{
	/// <summary>
	/// Signature pad whose Value becomes a PNG data URI once each stroke is lifted.
	/// </summary>
	internal class DWSignature: SignatureView, ILayoutTemplateControl, IInputControl
	{
		private Style style;

		public DWSignature(Context context): base(context, null)
		{
			Setup ();
		}
		internal DWSignature(Context context, IControlDataBinding dataBinding) : base(context, null)
		{
			Binding = dataBinding;
			Setup();
		}
		public DWSignature(Context context, IControlDataBinding dataBinding, Style styling) : base (context, null)
		{
			// Only this constructor sets the style; Setup fetches it for the other two.
			this.style = styling ?? Style.FetchByContext (context);
			Binding = dataBinding;
			Setup ();
		}
		private void Setup()
		{
			this.SetBackgroundColor (Color.White);
			style = style ?? Style.FetchByContext (Context);
			var strokeColor = style.Colors ["TextEntryColor"];
			// White ink would vanish on the white background, as would the transparent colour of a
			// theme without TextEntryColor, so in those cases the pad's own stroke colour is kept.
			if (strokeColor != XColor.White && strokeColor.A != 0) {
				StrokeColor = strokeColor;
			}
		}
		internal bool EnableAntiCopyProtection { get; set; }
		public override bool OnTouchEvent (MotionEvent ev)
		{
			switch (ev.ActionMasked) {
				case MotionEventActions.Down:
				{
					// This stops scrolling parents from taking the gesture mid-stroke.
					Parent.RequestDisallowInterceptTouchEvent(true);
					break;
				}
				case MotionEventActions.Up:
				{
					// The pad records the lift point first. Encoding then runs off the UI thread. The
					// unshifted base64 snapshot is reloaded on the UI thread, and then Value is bound to the
					// parameter. Failures are only written to the console.
					bool handled = base.OnTouchEvent(ev);
					Task.Run(async ()=> {
						try {
							var signatureAsBase64 = SaveAsBase64(false);
							var bitmap = EnableAntiCopyProtection ? 
								await this.SaveAsPngBytesWithAntiCopyBackgroundAsync() : await this.SaveAsPngBytesAsync();
							UIManager.Execute(() => LoadAsBase64(signatureAsBase64));
							Value = string.Format("data:image/png,{0}", Convert.ToBase64String(bitmap));
							Bind();
						} catch (Exception ex) {
							Console.WriteLine(ex);
						}
					});
					return handled;
				}
			}
			return base.OnTouchEvent(ev);
		}
		public event Action OnDispose;
		protected override void Dispose (bool disposing)
		{
			if (disposing) {
				SystemExtensions.Dispatch (OnDispose);
				DataExtensions.Unwire (OnDispose);
				OnDispose = null;
			}
			base.Dispose (disposing);
		}
		#region ILayoutTemplateControl implementation
		public IControlDataBinding Binding { get; set; }

		public object Value { get; set; }
		public bool IsRequired { get; set; }
		public string DataType { get; set; }
		private DataModel.WSInputParameter parameterBinding;
		public DataModel.WSInputParameter ParameterBinding {
			get {
				return parameterBinding;
			}
			set {
				parameterBinding = value;
				DataType = value.DataType.OrWhenNullOrEmpty(string.Empty).ToLower().Replace("xsd:", string.Empty);
			}
		}
		public void Bind ()
		{
			if (ParameterBinding != null) {
				Validate();
				ParameterBinding.SetValue(GetValue(), exclusive: false);
			}
		}
		public bool Validate ()
		{
			return true;
		}
		public bool Validate (out string errorMessage)
		{
			errorMessage = String.Empty;
			return Validate();
		}
		public object GetValue ()
		{
			return Value;
		}
		public void Reset ()
		{
			ResetInternal ();
		}
		#endregion
		#region Implementation
		private void ResetInternal ()
		{
			// The pad is cleared before Value is nulled and bound, so the parameter receives null
			// rather than the old image.
			Clear ();
			Value = null;
			Bind ();
		}
		#endregion
	}
}
