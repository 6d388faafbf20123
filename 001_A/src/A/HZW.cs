/*
 * Extends the UCE audio contract with a TZW setting, an inner UCE, two KCE values, flags, strings
 * and an event for changes of the current audio source.
 */
using Pelvedor;
using Pelvedor.Components.Media;
using Pelvedor.Services;
using System;
namespace A {
	internal interface HZW : UCE {
		TZW VW { get; set; }
		UCE JW { get; }
		KCE KW { get; }
		KCE SW { get; }
		string JV { get; }
		string DW { get; }
		Boolean MW { get; }
        Boolean OW { get; }
		Boolean TW { get; }
		Boolean HW { get; }
		Boolean EV { get; }
		string IV { get; }
		event EventHandler<CurrentAudioSourceChangedEventArgs> I;
		void LW(KCE I, TZW W);
		void WV();
		void VV();
		void FW();
		void GW();
		void YW();
	}
}
