using A;
using Pelvedor;
using Pelvedor.Data;
using Pelvedor.Scripting;

// ReSharper disable once CheckNamespace
namespace A
{
    /// <summary>
    /// A list binder for the radio list control.
    /// </summary>
    /// <seealso cref="GenericListDataControl" />
    internal sealed class RadioListDataControl : GenericListDataControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RadioListDataControl"/> class.
        /// </summary>
        /// <param name="controlProxy">The control proxy.</param>
        /// <param name="pm">The pm.</param>
        public RadioListDataControl(ControlProxy controlProxy, IPropertyManager pm)
            : base(controlProxy, pm)
        {

        }

        /// <summary>
        /// Show/hide or set the null view to be shown.
        /// </summary>
        /// <param name="dataControl">The data control.</param>
        public override void OnNullView(object dataControl)
        {
            // While the control is hidden nothing is written, so it keeps the text it last showed.
            if (ControlProxy.Visible)
            {
                SetValue(dataControl, false);
            }
        }

        /// <summary>
        /// Show/hide or set the non-null view to be shown.
        /// </summary>
        /// <param name="dataControl">The data control.</param>
        public override void OnNonNullView(object dataControl)
        {
            if (ControlProxy.Visible)
            {
                SetValue(dataControl, true);
            }
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="dataControl">The data control.</param>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        public void SetValue(object dataControl, bool visible)
        {
            // The proxy is read once so the null check and the final write use the same instance.
            ControlProxy controlProxy = ControlProxy;
            if (controlProxy == null)
            {
                return;
            }

            object object2 = PropertyManager.GetValue(dataControl);
            var list = object2 as System.Collections.IList;
            if (list != null)
            {
                // A list value shows only its first entry; an empty list shows as empty text
                // instead of failing on index zero.
                object2 = list.Count > 0 ? list[0] : string.Empty;
            }

            // Null, including a null first list entry, shows as empty text; anything else shows
            // its ToString result.
            controlProxy.Value = object2 == null ? string.Empty : object2.ToString();
        }
    }
}
