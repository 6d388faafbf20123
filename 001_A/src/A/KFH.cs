/*
 * Exposes an active DWAlbum and DWTrack, an AudioState CT, a settable Volume, five events, and
 * parameterless methods plus NT and WT.
 */
using System;
using Pelvedor;

namespace A
{
	internal interface KFH
	{
		Pelvedor.DWAlbum ActiveAlbum {
			get;
		}
		Pelvedor.DWTrack ActiveTrack {
			get;
		}
		AudioState CT {
			get;
		}
		int Duration {
			get;
		}
		int AT {
			get;
		}
		float Volume {
			get;
			set;
		}
		bool UT {
			get;
		}
		event Action<Pelvedor.DWTrack> T;
		event Action<Pelvedor.DWAlbum> O;
		event EventHandler<DurationChangedEventArgs> Q;
		event EventHandler<AudioStateChangedEventArgs> X;
		event EventHandler G;
		void RT();
		void NT();
		void NT(Pelvedor.DWTrack H);
		/// <summary>
		/// This NT overload defaults its int T to 0, so NT(album) is a valid call.
		/// </summary>
		void NT(Pelvedor.DWAlbum H, int T = 0);
		void ZT();
		void KT();
		void FT();
		void MT();
		void IT();
		void WT(int H);
		void GO();
	}
}
