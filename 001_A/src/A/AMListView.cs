/*
 * A data-model record for a list view that extends AMObject with optional application and default
 * field ids, three names and an IsArray flag.
 */
using System;
using System.Diagnostics;

namespace A
{
    /// <summary>
    /// The debugger shows the inherited Id in brackets followed by Name.
    /// </summary>
    [DebuggerDisplay("AMListView[{Id}]{Name}")]
    internal class AMListView : Pelvedor.DataModel.AMObject
    {
        public Guid? ApplicationId { get; set; }
        public Guid? DefaultFieldId1 { get; set; }
        public Guid? DefaultFieldId2 { get; set; }
        public Guid? DefaultFieldId3 { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string PluralDisplayName { get; set; }
        public bool IsArray { get; set; }
	}
}
