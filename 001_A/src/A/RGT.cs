/*
 * Two T overloads take a Guid, a DateTime and an ArgumentStore among their strings. The second
 * adds an FCT that defaults to H.
 */
using Android.OS;
using Android.Runtime;
using Pelvedor;
using Pelvedor.Services;
using System;

namespace A
{
	internal interface RGT
	{
		void T(Guid H, string T, string O, DateTime Q, string X, Pelvedor.ArgumentStore G);
		void T(Guid H, string T, DateTime O, string Q, Pelvedor.ArgumentStore X, FCT G = FCT.H);
		void O(Guid H);
		void Q(Bundle H, bool T);
	}
}
