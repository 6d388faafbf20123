/*
 * Describes one data type row loaded from the designer data set: its SQL type, length limit and
 * editor kind, plus the enum items that loading attaches to it, sorted by Order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Foundation;

namespace Pelvedor
{
	partial class DesignerManager
	{
		[DebuggerDisplay("[{Id}]{Name} {SqlType}")]
		[Preserve(AllMembers = true)]
		internal class DataType
		{
			public Guid Id { get; set; }
			public string Name { get; set; }
			public int? Index { get; set; }
			public int MaxLength { get; set; }
			public string SqlType { get; set; }
			public List<DataTypeEnum> Items { get; set; }
			public DataEditorType EditorType { get; set; }
		}
	}
}
