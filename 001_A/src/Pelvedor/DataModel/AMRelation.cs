/*
 * Holds a relation path: a list of foreign keys, their filters and a field name.
 */
using System.Collections.Generic;
using MitaDex;

namespace Pelvedor.DataModel
{
	class AMRelation
	{
		public List<AMForeignKey> Relations { get; set; }

		public List<IAMFilter> Filters { get; set; }

		public string Field { get; set; }
	}
}
