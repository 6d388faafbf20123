/*
 * Implements the input-control contract for DWTextArea. A parameter binding supplies the data type
 * and an initial Value, and Bind writes Value back to that parameter. Validate accepts every
 * value, so once a parameter is attached Bind always goes on to SetValue.
 */
namespace Pelvedor
{
    partial class DWTextArea : ILayoutTemplateControl, IInputControl
    {
        public bool IsRequired { get; set; }
        public string DataType { get; set; }

        Pelvedor.DataModel.WSInputParameter parameterBinding;

        public Pelvedor.DataModel.WSInputParameter ParameterBinding
        {
            get
            {
                return parameterBinding;
            }
            set
            {
                parameterBinding = value;
                // The value must not be null because its DataType is read here; ToLower and then
                // Replace turn "xsd:String" into "string".
                DataType = (value.DataType.OrWhenNullOrEmpty(string.Empty)).ToLower().Replace("xsd:", string.Empty);
                UpdateControlFromBinding();
            }
        }

        public void Bind()
        {
            if (ParameterBinding != null)
            {
                // The result of Validate is not consulted; the value is written either way.
                Validate();
                ParameterBinding.SetValue(GetValue(), false);
            }
        }

        public bool Validate()
        {
            return true;
        }

        public bool Validate(out string errorMessage)
        {
            errorMessage = string.Empty;
            return Validate();
        }

        public object GetValue()
        {
            return Value;
        }

        public void Reset()
        {
            ResetInternal();
        }

        public IControlDataBinding Binding { get; set; }
        public object Value { get; set; }

        /// <summary>
        /// Seeds Value only when it is empty, so anything already entered is kept; the displayed
        /// Text is not changed here.
        /// </summary>
        void UpdateControlFromBinding()
        {
            if (Value == null)
                Value = ParameterBinding.GetValue();
        }

        void ResetInternal()
        {
            // Value is cleared before Text so the closing Bind sends the reset state to the
            // parameter.
            Value = null;
            Text = string.Empty;
            Bind();
        }
    }
}
