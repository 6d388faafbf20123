/*
 * Holds a data table's metadata: an optional application id, three optional default field ids,
 * internal and display names, and an array flag.
 */
using System;
using System.Xml.Serialization;


using MitaDex;

namespace Pelvedor.DataModel
{
	class AMDataTable : AMObject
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
