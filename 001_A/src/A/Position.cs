/*
 * GBG is a plain bag of public fields. VBG is an RPI whose coordinates and radius are all zero and
 * whose name is empty.
 */
using System;
using System.Xml.Linq;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content;
using Android.Locations;
using Android.Runtime;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Pelvedor;

namespace A
{
	[Pelvedor.Preserve(AllMembers = true)]
	sealed class GBG {
		public DateTime J;
		public DateTime I;
		public int G;
		public double V;
		public double R;
		public double W;
		public string X;
		public string Z;
		public string C;
		public string N;
		public bool U;
		public string Y;
		public GBG() {
			X = Z = C = N = Y = string.Empty;
			V = R = W = 0;
			U = false;
		}
	}
	sealed class VBG : RPI {
		public VBG() : base(0, 0, 0, string.Empty) {
		}
	}
}
