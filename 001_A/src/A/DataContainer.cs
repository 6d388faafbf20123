/*
 * Declares query types: where a query runs, a struct pairing query text with conditions, and
 * logical operators.
 */
using System.Collections.Generic;
using Android.Annotation;
using Java.Interop;
using Newtonsoft.Json.Linq;

namespace A
{
	#region interface
	internal enum QueryMode

	{
		Local
		,
		Remote
	}

	#region CompliantQuery
	/// <summary>
	/// As a struct, a copy shares the same Conditions list, and default leaves both fields null.
	/// </summary>
	internal struct CompliantQuery

	{
		public string Query;
		public List<Pelvedor.SettingsRow> Conditions;
	} 
	#endregion

	#region LogicalOperator enum
	internal enum LogicalOperator
	{

		And,
		Or,

		Not
	}
	#endregion

	#endregion
}
