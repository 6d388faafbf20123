using System;
using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// The column look-up of other framework versions (DetailFragment, GoogleCMSServiceProvider, PV and the A/ copies
	/// HVF, CMSListContentsHelper, LocationsCMSListFragment, UID, NDC, ZHN, HomeMapListFragment, DataDetailsJsGraph):
	/// the name of the first field of a list that matches, searched through its related lists at most maxDepth
	/// relations deep, as <see cref="CMSList.GetPathForFieldWithExpression(Func{AMDataField, bool}, int)"/> does.
	/// Each version gives the look-up its own name; all of them are that one method.
	/// </summary>
	internal static class CMSListExtensions
	{
		/// <summary>
		/// The part that a list row's name adds to the name of its data field (CMSDataService.GetDataFieldForCmsListContent
		/// strips it the same way).
		/// </summary>
		internal const string DataFieldNamePrefix = "__id";

		internal static string FirstColumnName(CMSList list, Func<AMDataField, bool> expression, int maxDepth)
		{
			return list.GetPathForFieldWithExpression(expression, maxDepth);
		}

		internal static string FindColumnName(CMSList list, Func<AMDataField, bool> expression, int maxDepth)
		{
			return list.GetPathForFieldWithExpression(expression, maxDepth);
		}

		internal static string AutoDetectFieldName(CMSList list, Func<AMDataField, bool> expression, int maxDepth)
		{
			return list.GetPathForFieldWithExpression(expression, maxDepth);
		}

		internal static string N(CMSList list, Func<AMDataField, bool> expression, int maxDepth)
		{
			return list.GetPathForFieldWithExpression(expression, maxDepth);
		}

		internal static string J(CMSList list, Func<AMDataField, bool> expression, int maxDepth)
		{
			return list.GetPathForFieldWithExpression(expression, maxDepth);
		}

		internal static string D(CMSList list, Func<AMDataField, bool> expression, int maxDepth)
		{
			return list.GetPathForFieldWithExpression(expression, maxDepth);
		}

		internal static string U(CMSList list, Func<AMDataField, bool> expression, int maxDepth)
		{
			return list.GetPathForFieldWithExpression(expression, maxDepth);
		}

		internal static string A(CMSList list, Func<AMDataField, bool> expression, int maxDepth)
		{
			return list.GetPathForFieldWithExpression(expression, maxDepth);
		}
	}
}
