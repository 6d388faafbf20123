/*
 * Declares WFH: a string H and three flags, plus X overloads that take a string with an optional
 * string or Uri and an optional extra string. U and C overloads each take a CMSList, a
 * CMSListContent or an ApplicationItem with an EventHandler<CompletedEventArgs>.
 */
using System;
using Pelvedor;

namespace A
{
	internal interface WFH
	{
		string H {
			get;
		}
		bool T {
			get;
		}
		bool O {
			get;
		}
		bool Q {
			get;
		}
		void X(string H);
		void X(string H, string T);
		void X(string H, Uri T);
		void X(string H, string T, string O);
		void X(string H, Uri T, string O);
		bool G();
		/// <summary>
		/// U and C each accept TUH, CMSListContent or FAH with a Pelvedor.CompletedEventArgs handler.
		/// </summary>
		void U(Pelvedor.CMSList H, EventHandler<Pelvedor.CompletedEventArgs> T);
		void U(CMSListContent H, EventHandler<Pelvedor.CompletedEventArgs> T);
		void U(Pelvedor.ApplicationItem H, EventHandler<Pelvedor.CompletedEventArgs> T);
		bool Y();
		/// <summary>
		/// C takes an extra string T between the item and the handler.
		/// </summary>
		void C(Pelvedor.CMSList H, string T, EventHandler<Pelvedor.CompletedEventArgs> O);
		void C(CMSListContent H, string T, EventHandler<Pelvedor.CompletedEventArgs> O);
		void C(Pelvedor.ApplicationItem H, string T, EventHandler<Pelvedor.CompletedEventArgs> O);
		bool V();
	}
}
