/*
 * Extends KFH with a JCT OT, a KFH QT, two more DWTracks, flags, and a CurrentAudioSourceChanged
 * event. NT gains an overload that takes a JCT.
 */
using Pelvedor.Services;
using System;

namespace A
{
	internal interface PCT : KFH
	{
		JCT OT {
			get;
			set;
		}
		KFH QT {
			get;
		}
		Pelvedor.DWTrack XT {
			get;
		}
		Pelvedor.DWTrack GT {
			get;
		}
		string XO {
			get;
		}
		string YT {
			get;
		}
		bool ST {
			get;
		}
		bool VT {
			get;
		}
		bool JT {
			get;
		}
		bool PT {
			get;
		}
		bool TO {
			get;
		}
		string HO {
			get;
		}
		event EventHandler<CurrentAudioSourceChangedEventArgs> H;
		void NT(Pelvedor.DWTrack H, JCT T);
		void OO();
		void QO();
		void ET();
		void DT();
		void BO();
	}
}
