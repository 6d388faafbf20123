/*
 * Navigates to content, a target string, an action, a list item, or lists of targets or actions;
 * Open takes a URL.
 */
using System.Collections.Generic;

namespace Pelvedor.Core
{
	internal interface INavigator
	{
		void Navigate(CMSListContent content);
		void Navigate(string target);
		void Navigate(Pelvedor.PropertyBag action);
		void Navigate(Pelvedor.CMSList item);
		void Navigate(List<string> targets);
		void Navigate(List<Pelvedor.PropertyBag> actions);
		void Open(string url);
	}
}
