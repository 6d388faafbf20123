/*
 * Holds a filter and a delegate that yields the search phrase, so the phrase is computed whenever
 * a caller invokes it, not when stored.
 */
using System;
using System.Collections.Generic;using System.Data;using System.Linq;using System.Text;



namespace A {
	
	
	/// <summary>
	/// Being a struct, assigning it copies both fields; setting a property on a copy leaves the
	/// original unchanged.
	/// </summary>
	internal struct SearchSettings {
		
		private Pelvedor.IAMFilter searchFilter;
		
		private System.Func<string> searchPhrase;
		
		internal Pelvedor.IAMFilter SerachFilter {
			get {
				return this.searchFilter;
			}
			set {
				this.searchFilter = value;
			}
		}
		
		internal System.Func<string> SearchPhrase {
			get {
				return searchPhrase;
			}
			set {
				searchPhrase = value;
			}
		}
	}
}
