using System;
using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.AMFilter (a composite of field filters joined by one logic operator) under the names that a
	/// copy of the framework's extension methods (A/IMI.cs) gives it: VWI is the field operator, QSI the
	/// logic operator, V adds a field filter (AddFilter) and Y is the combined test (Function).
	/// </summary>
	internal class KSI : AMFilter
	{
		internal enum VWI
		{
			Q = AMFilter.Operator.Equals
		}

		internal enum QSI
		{
			Q = AMFilter.LogicOperator.And
		}

		public KSI(CMSList listDefinition, QSI logicOperator)
			: base(listDefinition, (AMFilter.LogicOperator)logicOperator)
		{
		}

		internal IAMFilter V(string fieldPath, VWI filterType, object value)
		{
			return AddFilter(fieldPath, (AMFilter.Operator)filterType, value);
		}

		internal Func<CMSListContent, bool> Y
		{
			get { return Function; }
		}
	}
}
