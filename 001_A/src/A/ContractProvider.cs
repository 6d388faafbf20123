/*
 * Decides whether values and input parameters carry an acceptable value, and is registered as a
 * singleton implementation of IContractProvider. Both parameter overloads check only parameters
 * marked as required. They lowercase the parameter's data type and compare it with string-table
 * entries to pick one check: HasTrueValue, IsValid(object), IsValidDate (DynamicUI overload only)
 * or, for any other type, HasValueHelper. The value checks build on each other: HasTrueValue needs
 * HasValueHelper to pass first, and both turn the value into text with ValueConverter.ToText
 * before the string checks run.
 */
using System;
using Pelvedor.DynamicUI;
using Pelvedor.IoC;
using StringTable = Pelvedor.StringTable;

namespace A
{
    [Implements(typeof (IContractProvider), RegistrationType.Singleton, null)]
    internal sealed class ContractProvider : IContractProvider
    {
        #region Public Methods

        /// <summary>
        /// Check for empty string.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool HasValueHelper(object value)
        {
            // Null fails at once; anything else is converted to text and passes only if that text
            // is not empty or whitespace, so a value whose text is "  " counts as missing.
            if (value == null)
            {
                return false;
            }

            string result = ValueConverter.ToText(value);

            return this.HasContent(result);
        }

        private bool HasTrueValue(object value)
        {
            // The local holds HasValueHelper's result, which is true when the value has non-blank
            // text; a null or blank value returns false here before the text is tested any
            // further.
            bool isEmpty = this.HasValueHelper(value);
            if (!isEmpty)
            {
                return false;
            }

            // Only a value with non-blank text reaches this point, and its text is then judged by
            // HasBooleanValue alone.
            string formattedValue = ValueConverter.ToText(value);
            if (isEmpty)
            {
                return this.HasBooleanValue(formattedValue);
            }

            return false;
        }

        /// <summary>
        /// Checks for the correct value.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool IsValid(object value)
        {
            // Since it's a string, use String.IsNullOrEmpty(value). 
            if (value is string)
            {
                // ToText returns a string, so this call binds to the IsValid(string) overload
                // rather than to this one; a string passes when it is neither null nor empty, so "
                // " passes here although HasContent would reject it.
                return this.IsValid(ValueConverter.ToText(value));
            }

            // Any non-string value passes as long as it is not null, so 0 or false count as
            // present.
            return value != null;
        }

        public bool IsValidDate(object value)
        {
            if (value is DateTime)
            {
                // DateTime.MinValue fails; every other DateTime passes, and non-DateTime values
                // pass when not null.
                return (DateTime)value != DateTime.MinValue;
            }

            return value != null;
        }

        /// <summary>
        /// Checks for the correct value in a string.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool IsValid(string value)
        {
            return !String.IsNullOrEmpty(value);
        }

        public bool HasContent(string content)
        {
            return !String.IsNullOrWhiteSpace(content);
        }

        /// <summary>
        /// Checks for boolean values.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool HasBooleanValue(string value)
        {
            return StringExtensions.IsTrue(value);
        }

        /// <summary>
        /// Check for the correct WSInputParameter value.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool IsValid(WSInputParameter parameter)
        {
            // A null parameter fails here, the opposite of the DataModel overload below.
            if (parameter == null)
            {
                return false;
            }

            // Parameters that neither they nor their binding mark as required skip every value
            // check and pass.
            if (CheckLink(parameter))
            {
                // A bound parameter takes its data type from the binding and, when that is empty,
                // from BindingResolver; an unbound parameter with no data type becomes an empty
                // string, matches no entry and falls through to HasValueHelper.
                string dataType = parameter.ParameterBinding != null ? parameter.ParameterBinding.DataType : parameter.DataType;
                if (string.IsNullOrEmpty(dataType))
                {
                    if (parameter.ParameterBinding != null)
                    {
                        dataType = BindingResolver.GetDataType(parameter.ParameterBinding);
                    }
                }

                string value = (dataType ?? string.Empty).ToLower();

                if (value == StringTable.Get(15841))
                {
                    return HasTrueValue(parameter.GetValue());
                }

                if (value == StringTable.Get(15852) || value == StringTable.Get(15859) || value == StringTable.Get(15874))
                {
                    return IsValid(parameter.GetValue());
                }

                if (value == StringTable.Get(15887) || value == StringTable.Get(15898) || value == StringTable.Get(15911))
                {
                    return IsValid(parameter.GetValue());
                }

                if (value == StringTable.Get(15926) || value == StringTable.Get(15949))
                {
                    return IsValid(parameter.GetValue());
                }

                // A DateTime equal to DateTime.MinValue fails this branch even though it is not
                // null.
                if (value == StringTable.Get(225197))
                {
                    return IsValidDate(parameter.GetValue());
                }

                // Any data type not matched above needs the value's text to be non-blank.
                return HasValueHelper(parameter.GetValue());
            }

            return true;
        }

        public bool IsValid(Pelvedor.DataModel.WSInputParameter parameter)
        {
            if (parameter == null)
            {
                // A null parameter passes here, the opposite of the DynamicUI overload above.
                return true;
            }

            // Only an IsRequired of exactly true goes on to the value checks; every other value
            // passes without reading EditValue.
            if (parameter.IsRequired != true)
            {
                return true;
            }

            string value = (parameter.DataType ?? string.Empty).ToLower();

            if (value == StringTable.Get(15841))
            {
                return HasTrueValue(parameter.EditValue());
            }

            if (value == StringTable.Get(15852) || value == StringTable.Get(15859) || value == StringTable.Get(15874))
            {
                return IsValid(parameter.EditValue());
            }

            if (value == StringTable.Get(15887) || value == StringTable.Get(15898) || value == StringTable.Get(15911))
            {
                return IsValid(parameter.EditValue());
            }

            if (value == StringTable.Get(15926) || value == StringTable.Get(15949))
            {
                return IsValid(parameter.EditValue());
            }

            // This overload has no date branch, so every type not matched above, the date type
            // included, is judged by HasValueHelper.
            return HasValueHelper(parameter.EditValue());
        }

        private static bool CheckLink(WSInputParameter linkedInput)
        {
            // Either flag is enough, and the binding's flag is read only when a binding exists;
            // callers pass a non-null parameter because IsValid checks null first.
            if (linkedInput.IsRequired)
            {
                return true;
            }

            if (linkedInput.ParameterBinding != null)
            {
                if (linkedInput.ParameterBinding.IsRequired)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
