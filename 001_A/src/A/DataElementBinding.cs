/*
 * Holds the settings that tie one data field to a control: its text, binding name, control key,
 * required flag, type and group. It can be built empty or filled from an AMDataField.
 */
using System;

namespace A
{
    internal sealed class DataElementBinding : Pelvedor.IControlDataBinding
    {
        string _Text;
        public string Text {
            get { return _Text; }
            set { _Text = value; }
        }

        string _Binding;
        public string Binding {
            get { return _Binding; }
            set { _Binding = value; }
        }

        string _Control;
        public string Control
        {
            get { return _Control; }
            set { _Control = value; }
        }

        bool _IsRequired;
        public bool IsRequired
        {
            get { return _IsRequired; }
            set { _IsRequired = value; }
        }

        Type _Type;
        public Type Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        string _Group;
        public string Group
        {
            get { return _Group; }
            set { _Group = value; }
        }

        /// <summary>
        /// Leaves every string and Type property null and IsRequired false until the caller sets
        /// them.
        /// </summary>
        internal DataElementBinding()
        {

        }
        internal DataElementBinding(Pelvedor.DataModel.AMDataField dataElement):
            this()
        {
            Binding = dataElement.Name;
            Text = dataElement.DisplayName;
            // A field that does not allow null is marked as required.
            IsRequired = !dataElement.IsNullable;
            // The data type id becomes the control key as a string; Type and Group stay null.
            Control = dataElement.DataTypeId.ToString();
        }
    }
}
