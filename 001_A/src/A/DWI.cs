using Pelvedor;

namespace A
{
	/// <summary>
	/// Pelvedor.AMFieldFilter (one field compared with a value) as the copy of the framework's extension
	/// methods (A/IMI.cs) builds it for the selection of a relation, with the operator of <see cref="KSI"/>.
	/// </summary>
	internal class DWI : AMFieldFilter
	{
		public DWI(string field, KSI.VWI filterType, object value)
			: base(field, (AMFilter.Operator)filterType, value)
		{
		}
	}
}
