/*
 * Declares a receiver that accepts CMS list content.
 */
using System.Collections.Generic;

namespace A {

	internal interface IContentReceiver {
		void Receive(Pelvedor.CMSListContent content);
	}
}
