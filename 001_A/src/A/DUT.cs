/*
 * Declares DUT: a string-keyed ApplicationInfo dictionary N, an ApplicationInfo Z, an
 * ApplicationItem I, a settable next update check time and interval, and two change events. BH's
 * six overloads pair an EUT with an optional ApplicationInfo or string and an optional TimeSpan.
 * QH's four overloads take nothing, a bool, an Action, or an Action and a bool.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Pelvedor;

namespace A
{
	internal interface DUT
	{
		Dictionary<string, ApplicationInfo> N {
			get;
		}
		ApplicationInfo Z {
			get;
		}
		Pelvedor.ApplicationItem I {
			get;
		}
		DateTime NextUpdateCheck {
			get;
			set;
		}
		TimeSpan NextUpdateCheckInterval {
			get;
			set;
		}
		event EventHandler<Pelvedor.Services.ApplicationChangedEventArgs> V;
		event EventHandler<Pelvedor.Services.ApplicationItemChangedEventArgs> J;
		bool D(string H);
		void BH(EUT H);
		void BH(EUT H, TimeSpan T);
		void BH(ApplicationInfo H, EUT T);
		void BH(ApplicationInfo H, EUT T, TimeSpan O);
		void BH(string H, EUT T);
		void BH(string H, EUT T, TimeSpan O);
		void HH(string H);
		long TH(EUT H);
		long TH(EUT H, ApplicationInfo T);
		string OH(ApplicationInfo H, EUT T);
		void QH();
		void QH(bool H);
		void QH(Action H);
		void QH(Action H, bool T);
		void XH(DataSet H, ApplicationInfo T, out ApplicationInfo O, ProgressCallback Q);
		void GH();
		bool AH(string H);
		void W(ApplicationInfo H);
		/// <summary>
		/// UH's callback receives a DUT as its argument.
		/// </summary>
		void UH(Action<DUT> H);
		void YH();
		void CH(ApplicationInfo H);
		void SH(Pelvedor.ApplicationItem H);
		void SH(Pelvedor.ApplicationItem H, bool T);
	}
}
