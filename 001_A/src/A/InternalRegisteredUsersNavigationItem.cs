/*
 * Supplies a navigation entry for each item, with a key formatted from the item's Id and a URL
 * that is built only when the delegate runs.
 */
using System;
using A;

namespace A
{
	[CQL("InternalCCRegisteredUsers")]
	sealed class InternalRegisteredUsersNavigationItem : ZWL<SAW>, QB
	{
		public InternalRegisteredUsersNavigationItem()
			: base()
		{
		}

		MOL applicationItem;
		public MOL ApplicationItem
		{
			get
			{
				return applicationItem;
			}
			set
			{
				applicationItem = value;
			}
		}

		protected override string OJ(MOL item)
		{
			return string.Format(HPD.G (517391), item.Id);
		}

		protected override SAW GP(MOL item)
		{
			var context = EHW.ci_.N<UZW>();
			// No entry is produced while the context's W is null.
			if (context.W == null)
			{
				return null;
			}
			Func<string> urlFactory = delegate()
			{
				if (!ApplicationItem.J.HasValue)
				{
					UHW.W(HPD.G(517508));
					return string.Empty;
				}
				// The context is read again at call time because the delegate may run after GP
				// returns.
				var currentContext = EHW.ci_.N<UZW>();
				return string.Format(HPD.G(518704), currentContext.W.Id);
			};
			return new PRW(urlFactory, HPD.G(518610), string.Format(HPD.G(518641), item.J), true);
		}
	}


}
