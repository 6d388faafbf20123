#region

using System;
using Pelvedor.DataModel;
using Pelvedor.IoC;

#endregion

namespace A
{
    [Pelvedor.IoC.ServiceRegistration(typeof(YNB), RegistrationType.Singleton)]
    internal sealed class IUB : YNB
    {
        public IUB()
        {
        }

        private bool HasText(object value)
        {
            if (null == value)
            {
                return false;
            }

            return this.U(ZRI.amv(value));
        }

        private bool IsEmail(object value)
        {
            bool hasText = this.HasText(value);
            if (!hasText)
            {
                return false;
            }

            string text = ZRI.amv(value);
            return hasText && this.I(text);
        }

        /// <summary>
        /// A string argument is routed to N(string), so "" fails while " " passes; any other
        /// non-null object passes.
        /// </summary>
        public bool N(object value)
        {
            if (value is string)
            {
                return this.N(ZRI.amv(value));
            }

            return null != value;
        }

        /// <summary>
        /// A DateTime equal to MinValue counts as unset; other values pass when they are non-null.
        /// </summary>
        public bool G(object value)
        {
            if (value is DateTime)
            {
                return (DateTime)value != DateTime.MinValue;
            }

            return null != value;
        }

        public bool N(string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        public bool U(string value)
        {
            return !string.IsNullOrWhiteSpace(value);
        }

        public bool I(string value)
        {
            return ZGI.ape(value);
        }

        /// <summary>
        /// A null OJ fails, while a present but optional one passes without its value being looked
        /// at.
        /// </summary>
        public bool R(OJ value)
        {
            if (null == value)
            {
                return false;
            }

            if (IsRequired(value))
            {
                // The binding's data type wins over the OJ's own; XCU fills one in only when the
                // binding gives an empty type.
                string dataType = value.ParameterBinding != null ? value.ParameterBinding.DataType : value.DataType;
                if (string.IsNullOrEmpty(dataType))
                {
                    if (value.ParameterBinding != null)
                    {
                        dataType = XCU.GetDataTypeStringToFromWSParameter(value.ParameterBinding);
                    }
                }

                // Example: a required string holding " " fails through HasText, while a required
                // password holding " " passes through N because it is not empty.
                switch ((dataType ?? string.Empty).ToLower())
                {
                    case @"string":
                    case @"tag":
                        return this.HasText(value.GetValue());
                    case @"email":
                        return this.IsEmail(value.GetValue());
                    case @"file":
                    case @"image":
                    case @"interesttopic":
                        return this.N(value.GetValue());
                    case @"int":
                    case @"long":
                    case @"numeric":
                        return this.N(value.GetValue());
                    case @"password":
                    case @"phone":
                        return this.N(value.GetValue());
                    case @"point":
                        return this.G(value.GetValue());
                }

                // Any data type not listed, including an empty one, needs non-blank text.
                return this.HasText(value.GetValue());
            }

            return true;
        }

        /// <summary>
        /// Unlike the OJ overload, a null parameter passes here. There is also no point case, so
        /// point values need non-blank text.
        /// </summary>
        public bool R(WSInputParameter value)
        {
            if (null == value)
            {
                return true;
            }

            if (!value.IsRequired)
            {
                return true;
            }

            string dataType = value.DataType;
            switch ((dataType ?? string.Empty).ToLower())
            {
                case @"string":
                case @"tag":
                    return this.HasText(value.akv());
                case @"email":
                    return this.IsEmail(value.akv());
                case @"file":
                case @"image":
                case @"interesttopic":
                    return this.N(value.akv());
                case @"int":
                case @"long":
                case @"numeric":
                    return this.N(value.akv());
                case @"password":
                case @"phone":
                    return this.N(value.akv());
            }

            return this.HasText(value.akv());
        }

        /// <summary>
        /// A value counts as required when either the OJ itself or its ParameterBinding is flagged.
        /// </summary>
        private static bool IsRequired(OJ value)
        {
            if (value.IsRequired)
            {
                return true;
            }

            if (value.ParameterBinding != null)
            {
                if (value.ParameterBinding.IsRequired)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
