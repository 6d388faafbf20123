/*
 * Declares DCT, marked Pelvedor.Preserve(AllMembers = true), with an Allowed flag, a ShakeInfo
 * list SXT, and three events that carry nothing, a ShakeInfo sequence, or one ShakeInfo.
 */
using System.Collections.Generic;
using Android.App;
using A;
using System;
using Pelvedor;

namespace A
{
	[Pelvedor.Preserve(AllMembers = true)]
	internal interface DCT
	{
		void VXT(Pelvedor.ApplicationItem H);
		void JXT(Pelvedor.PropertyBag H);
		void PXT();
		void RXT();
		void NXT(Pelvedor.Services.ShakeInfo H);
		bool Allowed { get; set; }
		void ZXT();
		void LXT();
		List<Pelvedor.Services.ShakeInfo> SXT {
			get;
		}
		event Action PGH;
		event Action<IEnumerable<Pelvedor.Services.ShakeInfo>> LGH;
		event Action<Pelvedor.Services.ShakeInfo> NGH;
	}
}
