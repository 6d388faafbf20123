/*
 * Holds one enumeration value of a data type, tied to it through DataTypeId; LoadDesignerInfo
 * collects these into DataType.Items.
 */
using System;
using System.Diagnostics;

using Foundation;

namespace Pelvedor
{
	partial class DesignerManager
	{
		[DebuggerDisplay("[{Id}]{Name}")]
		[Preserve(AllMembers = true)]
		internal class DataTypeEnum
		{
			private string displayName = null;

			public Guid Id { get; set; }
			public Guid DataTypeId { get; set; }
			public string Name { get; set; }
			public string DisplayName
			{
				// Falls back to Name, then to an empty string, so the getter never returns null.
				get { return displayName ?? Name ?? string.Empty; }
				set { displayName = value; }
			}
			public int Value { get; set; }
			public int Order { get; set; }
			public bool IsVisible { get; set; }
			public string ImageId { get; set; }
			public string ImageSmallId { get; set; }
		}
	}
}
