using System;
using System.Linq;
using Pelvedor.DataModel;


namespace Pelvedor
{
    /// <summary>
    /// Class represents an adaptation of DWInputItem.
    /// This class is used to render data input fields on EditForm, EditPage and TablePage.
    /// </summary>
    internal class DWInputItem : IControlDataBinding
    {

        internal DWInputItem() { }

        /// <summary>
        /// Creates new instance of a DWInputItem and gets mandatory properites from a specified
        /// data field.
        /// </summary>
        /// <param name="fieldDefinition">Object describing data field.</param>
        internal DWInputItem(AMDataField fieldDefinition) : this()
        {
            // The field name becomes the binding expression, so the binding matches the data field
            // by name.
            this.Binding = fieldDefinition.Name;
            this.Text    = fieldDefinition.DisplayName;
            // A field that accepts null is not required, and a non-nullable field is required.
            this.IsRequired = !fieldDefinition.IsNullable;
            // The control name is the data type id as text. Type and Group are not set by this
            // constructor and stay null.
            this.Control = fieldDefinition.DataTypeId.ToString();
        }

        /// <summary>
        /// Gets or sets the text of input items that is rendered next to input control.
        /// </summary>
        /// <remarks>
        /// Text property is mandatory and can not be left empty or as null for any input item.
        /// Text property could be set to whitespace to escape this requirement.
        /// </remarks>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets data control input binding expresion.
        /// </summary>
        public string Binding { get; set; }

        /// <summary>
        /// Gets or sets dotWeb control name that will be used to render specific item.
        /// </summary>
        public string Control { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this input item as a mandatory input.
        /// </summary>
        public bool IsRequired { get; set; }

        /// <summary>
        /// Gets or sets the type of the content of the input item (data type).
        /// </summary>
        public Type Type { get; set; }

        /// <summary>
        /// Gets or sets the name of the a group that this input item belongs to.
        /// </summary>
        public string Group { get; set; }
    }
}
