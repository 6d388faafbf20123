/*
 * Data object derived from AMObject that describes a named entry: its display names, an optional
 * application id, three optional default field ids and an array flag.
 */
using System;
using Pelvedor.DataModel;

namespace A
{
    internal class UWF : AMObject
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
