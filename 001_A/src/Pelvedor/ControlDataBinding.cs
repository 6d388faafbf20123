/*
 * Describes how one data column is bound to a form control: display text, binding name, control
 * identifier, required flag, type and group. The constructor that takes a column object fills four
 * of these values, and Type and Group stay null until they are set through their properties.
 */
using System;

namespace Pelvedor
{
    #region Class ControlDataBinding

    /// <summary>
    /// An IControlDataBinding implementation
    /// </summary>
    internal sealed class ControlDataBinding : Pelvedor.IControlDataBinding
    {
        #region Constructors

        internal ControlDataBinding()
        {
        }

        /// <summary>
        /// From a WrapperDataColumn object.
        /// </summary>
        /// <param name="wrapperDataColumn"></param>
        internal ControlDataBinding(ZIJ wrapperDataColumn)
            : this()
        {
            // Binding takes the column's Name, and Text takes its DisplayName.
            Binding = wrapperDataColumn.Name;
            Text = wrapperDataColumn.DisplayName;
            // IsRequired is the inverse of IsNullable, so a column that accepts no nulls is marked
            // required.
            IsRequired = !wrapperDataColumn.IsNullable;
            // Control stores the column's DataTypeId in its ToString form rather than a control
            // name.
            Control = wrapperDataColumn.DataTypeId.ToString();
        }

        #endregion

        #region Properties

        public string Text
        {
            get { return this.text; }
            set { this.text = value; }
        }

        public string Binding
        {
            get
            {
                return binding;
            }
            set
            {
                binding = value;
            }
        }

        public string Control
        {
            get { return control; }
            set { control = value; }
        }

        public bool IsRequired
        {
            get { return isRequired; }
            set { isRequired = value; }
        }

        /// <summary>
        /// Neither constructor assigns Type or Group, so they stay null until set here.
        /// </summary>
        public Type Type
        {
            get { return type; }
            set { type = value; }
        }

        public string Group
        {
            get { return group; }
            set { group = value; }
        }

        #endregion

        #region Fields

        private string text;

        private string binding;

        private string control;

        private bool isRequired;

        private Type type;

        private string group;

        #endregion
    }

    #endregion
}
