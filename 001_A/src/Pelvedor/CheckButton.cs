/*
 * A toggle button whose checked state is the view's Selected flag; each click flips it, redraws
 * it, and then notifies handlers subscribed through IControlReadValue.ValueChanged. The binding
 * and value set through IControlWriteValue are kept in fields and returned unchanged.
 */
using System;

using Android.Runtime;
using Android.Graphics;
using Android.Content;
using Android.Util;

using Pelvedor;

namespace PelveDor
{
	sealed class CheckButton : DWButton, IControlReadValue, IControlWriteValue
	{
        Pelvedor.IControlDataBinding binding;

        object value;

		public CheckButton (IntPtr P0, JniHandleOwnership P1) : base (P0, P1)
		{
		}

        internal CheckButton (Context theContext, Pelvedor.IControlDataBinding binding, Pelvedor.Style theStyle) : base (theContext, binding, theStyle)
		{
		}

        public event EventHandler CheckedChanged;

        event EventHandler OnValueChanged;

        /// <summary>
        /// Reads and writes go straight to Selected, and the setter invalidates the view so the new
        /// state is drawn.
        /// </summary>
        public bool On {

            get { return this.Selected; }
            set {
                this.Selected = value;
                this.Invalidate ();
            }
        }

        #region IControlWriteValue impl

        Pelvedor.IControlDataBinding IControlWriteValue.Binding {
            get { return binding; }
            set { binding = value; }
        }

        object IControlWriteValue.Value {
            get { return value; }
            set { this.value = value; }
        }

        #endregion

        protected override void HandleClickInternal (object sender, EventArgs e)
        {
            base.HandleClickInternal (sender, e);
            // The toggle happens after the base click handling, so subscribers see the flipped
            // value; for example, false becomes true before Changed runs.
            this.On = !this.On;
            this.Changed (sender, e);
        }

        protected override void Dispose (bool disposing)
        {
            // Handlers are released only on explicit disposal, and are then nulled so a later
            // click raises nothing.
            if (disposing) {
                EventUtils.Detach (OnValueChanged);
                EventUtils.Detach (CheckedChanged);
                OnValueChanged = null;
                CheckedChanged = null;
            }

            base.Dispose (disposing);
        }

        void Changed (object sender, EventArgs e)
        {
            if (OnValueChanged != null)
                OnValueChanged (sender, e);
        }

        event EventHandler IControlReadValue.ValueChanged {
            add { OnValueChanged += value; }
            remove { OnValueChanged -= value; }
        }
    }
}
