/*
 * Decides whether required form controls and web-service input parameters hold acceptable values.
 * Controls and parameters that are not marked required always pass. For required ones, the
 * lower-cased data type selects a check from a table built on first use. A syntax check needs a
 * non-blank string that ReferenceBindingCache accepts. A value check needs a non-empty string or
 * any non-null non-string. A date check needs a DateTime other than MinValue or any other non-null
 * object. Unknown types fall back to needing a non-blank string value.
 */
using System;
using System.Collections.Generic;
using Pelvedor.DataModel;
using Pelvedor.IoC;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
    [Component( typeof( IAmovenRuleResolver ), RegistrationType.Singleton, null )]
    internal sealed class AmovenRuleResolver : IAmovenRuleResolver
    {
        /// <summary>
        /// Names which test a data type gets.
        /// </summary>
        private enum DataTypeCheck
        {
            Syntax,
            Value,
            Date
        }

        /// <summary>
        /// Tables are filled lazily on first use; the control table has a Date entry, the parameter
        /// table does not.
        /// </summary>
        private static Dictionary<string, DataTypeCheck> controlDataTypes;
        private static Dictionary<string, DataTypeCheck> parameterDataTypes;

        /// <summary>
        /// Nine entries always, one syntax and eight value types, plus one date entry when
        /// includeDate is true.
        /// </summary>
        private static Dictionary<string, DataTypeCheck> CreateDataTypeChecks(bool includeDate)
        {
            var checks = new Dictionary<string, DataTypeCheck>();
            checks.Add(StringPool.Get(83883), DataTypeCheck.Syntax);
            checks.Add(StringPool.Get(83894), DataTypeCheck.Value);
            checks.Add(StringPool.Get(83901), DataTypeCheck.Value);
            checks.Add(StringPool.Get(83916), DataTypeCheck.Value);
            checks.Add(StringPool.Get(83929), DataTypeCheck.Value);
            checks.Add(StringPool.Get(83940), DataTypeCheck.Value);
            checks.Add(StringPool.Get(83953), DataTypeCheck.Value);
            checks.Add(StringPool.Get(83968), DataTypeCheck.Value);
            checks.Add(StringPool.Get(83991), DataTypeCheck.Value);
            if (includeDate)
            {
                checks.Add(StringPool.Get(515863), DataTypeCheck.Date);
            }
            return checks;
        }

        /// <summary>
        /// Null fails; anything else is converted to a string and passes only when it is not blank,
        /// so "  " fails and "x" passes.
        /// </summary>
        private bool IsRequired(object argument)
        {

            if (argument == null)
            {
                return false;
            }

            var s = argument.ConvertOrDefault<string>();

            return IsAmovenRule(s);
        }

        /// <summary>
        /// Passes only a non-blank value whose string form ReferenceBindingCache.CheckSyntax
        /// accepts.
        /// </summary>
        private bool CheckSyntax(object argument)
        {
            var inputSatisfied = this.IsRequired(argument);

            if (!inputSatisfied)
            {
                return false;
            }

            var value = argument.ConvertOrDefault<string>();

            if (inputSatisfied)
            {
                return IsValidAmovenRule(value);
            }

            return false;
        }

        /// <summary>
        /// Strings go to the non-empty test; any other non-null object passes, so a boxed 0 is
        /// accepted.
        /// </summary>
        public bool IsRequiredAndWellFormedAmovenRule(object argument)
        {
            if (argument is string)
            {
                return IsRequiredAndWellFormedAmovenRule((string)argument);
            }
            return argument != null;
        }

        /// <summary>
        /// A DateTime passes unless it equals MinValue; any non-DateTime object passes as long as
        /// it is not null.
        /// </summary>
        public bool IsRequiredAndWellFormedDate(object argument)
        {
            if (argument is System.DateTime)
            {
                return (System.DateTime)argument != System.DateTime.MinValue;
            }
            return argument != null;
        }

        public bool IsRequiredAndWellFormedAmovenRule(string argument)
        {
            // Whitespace counts as present here, so " " passes, unlike IsAmovenRule.
            return !string.IsNullOrEmpty(argument);
        }

        public bool IsAmovenRule(string argument)
        {
            return !string.IsNullOrWhiteSpace(argument);
        }

        public bool IsValidAmovenRule(string argument)
        {
            return ReferenceBindingCache.CheckSyntax(argument);
        }

        /// <summary>
        /// Null controls fail; controls where neither the control nor its binding is required pass
        /// without looking at the value.
        /// </summary>
        public bool IsRequiredAndWellFormedAmovenRule(ApplicationControl applicationControl)
        {
            if (applicationControl == null)
            {
                return false;
            }


            if (IsRequired(applicationControl))
            {
                // The binding's type wins over the control's; when it is empty, the type is
                // derived from the binding by ParameterBindingHelper.
                var dataType = applicationControl.ParameterBinding != null ? applicationControl.ParameterBinding.DataType : applicationControl.DataType;

                if(string.IsNullOrEmpty(dataType))
                {
                    if(applicationControl.ParameterBinding != null)
                    {
                        dataType = ParameterBindingHelper.GetDataType(applicationControl.ParameterBinding);
                    }
                }

                if (controlDataTypes == null)
                {
                    controlDataTypes = CreateDataTypeChecks(true);
                }

                DataTypeCheck check;
                // A null type becomes an empty key, which lands in the fallback below unless the
                // table holds such a key.
                if (controlDataTypes.TryGetValue((dataType ?? string.Empty).ToLower(), out check))
                {
                    switch (check)
                    {
                        case DataTypeCheck.Syntax:
                            return this.CheckSyntax(applicationControl.GetValue());

                        case DataTypeCheck.Value:
                            return this.IsRequiredAndWellFormedAmovenRule(applicationControl.GetValue());

                        case DataTypeCheck.Date:
                            return this.IsRequiredAndWellFormedDate(applicationControl.GetValue());
                    }
                }

                // Fallback for data types not in the table: the value must have a non-blank string
                // form.
                return IsRequired(applicationControl.GetValue());
	        }

            // Not required, so any value, including none, is accepted.
            return true;
        }


        /// <summary>
        /// A null parameter or one not marked required passes at once.
        /// </summary>
        public bool IsRequiredOrHasEmbeddedRule(Pelvedor.DataModel.WSInputParameter inputParameter)
        {

            if(inputParameter == null)
            {
                return true;
            }

            if( !inputParameter.IsRequired )
            {
                return true;
            }

            if (parameterDataTypes == null)
            {
                parameterDataTypes = CreateDataTypeChecks(false);
            }

            DataTypeCheck check;
            // This table has no date entry, so date-typed parameters fall through to the non-blank
            // string test.
            if (parameterDataTypes.TryGetValue((inputParameter.DataType ?? string.Empty).ToLower(), out check))
            {
                switch (check)
                {
                    case DataTypeCheck.Syntax:
                        return this.CheckSyntax(inputParameter.GetValue());

                    case DataTypeCheck.Value:
                        return this.IsRequiredAndWellFormedAmovenRule(inputParameter.GetValue());
                }
            }

            return IsRequired(inputParameter.GetValue());
        }

        /// <summary>
        /// A control counts as required when it is marked required itself or through its parameter
        /// binding.
        /// </summary>
        private static bool IsRequired(ApplicationControl applicationControl)
        {
            if (applicationControl.IsRequired)
            {
                return true;
            }

            if (applicationControl.ParameterBinding != null)
            {
                if (applicationControl.ParameterBinding.IsRequired)
                {
                    return true;
                }
            }

            return false;
        }

    }

}
