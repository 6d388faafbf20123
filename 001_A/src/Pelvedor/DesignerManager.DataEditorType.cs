/*
 * Lists the editor kinds a data type can use; the values start with Integer at 0 and count up by
 * one.
 */
namespace Pelvedor
{
	partial class DesignerManager
	{
		public enum DataEditorType
		{
			Integer = 0,
			Boolean,
			String,
			Enum,
			Url,
			Email,
			Image,
			Html,
			MultiLineString,
			Twitter,
			Facebook,
			Instagram,
			LinkedIn,
			MenuStyle
		}
	}
}
