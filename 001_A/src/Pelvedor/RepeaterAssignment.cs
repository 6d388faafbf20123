/*
 * Fills a repeater from an application item's list, optionally filtered by the item's
 * FilterExpression. Only CMSListContent contexts trigger a run; the measure pass differs only in
 * the flag passed to SetData.
 */
using System.Linq;
using Pelvedor.Expressions;


namespace Pelvedor
{
	class RepeaterAssignment:Assignment
	{

		#region FIELDS

		private ApplicationItem appItem;
		private LayoutRepeaterDataSource repeater;

		#endregion

		#region constructors

		/// <summary>
		/// No expression is passed to the base; the data source is the application item instead.
		/// </summary>
		public RepeaterAssignment(ApplicationItem appItem,LayoutRepeaterDataSource repeater):base(null)
		{
			this.appItem = appItem;
			this.repeater = repeater;

		}

		#endregion

		private void Assign(CMSListContent currentItem,bool measureOnly)
		{
			if (this.appItem==null || this.repeater == null)
				return;

			CMSList theList = DataManager.GetCMSList(this.appItem,true);

			var filterExpression = appItem["FilterExpression"];

			if (!string.IsNullOrWhiteSpace (filterExpression)) {
				var expression = filterExpression;
				// A filter containing "{" is first filled from currentItem through TextTemplate;
				// any other filter is parsed verbatim.
				if (filterExpression.Contains ("{"))
					expression = new TextTemplate (filterExpression).BuildText (currentItem);

				var filter = new AMFilterParser (theList).FromString (expression);
				// Filtered items are copied into a new list, while the unfiltered path passes
				// theList itself.
				var items = theList.Where (filter.Function).ToList ();
				this.repeater.SetData (items, measureOnly, appItem.Style);
			} else {
				this.repeater.SetData(theList,measureOnly, appItem.Style);
			}
		}

		public override void Execute (object context)
		{
			if (context is CMSListContent)
				Assign (context as CMSListContent, false); 
		}

		public override void ExecuteForMeasureMode (object context)
		{
			if (context is CMSListContent)
				Assign (context as CMSListContent, true);
		}




	}
}
