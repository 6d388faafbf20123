/*
 * Groups a list of relations, a list of filters and a field name. The constructor assigns nothing,
 * so both lists stay null until a caller sets them.
 */
using System.Collections.Generic;

namespace A
{
	internal sealed class IOJ
	{
		private List<FOJ> _relations;

		private List<SHT> _filters;

		private string _field;

		public IOJ()
		{

		}

		public List<FOJ> Relations
		{
			get { return _relations; }
			set { _relations = value; }
		}

		public List<SHT> Filters
		{
			get { return _filters; }
			set { _filters = value; }
		}

		public string Field
		{
			get { return _field; }
			set { _field = value; }
		}
	}
}
