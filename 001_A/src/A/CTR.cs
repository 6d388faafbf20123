using System;
using System.Collections.Generic;
using System.Data;
using Pelvedor;

namespace A {
	/// <summary>
	/// Runtime store of application infos and their update schedule; JE maps a string key to each
	/// ApplicationInfo.
	/// </summary>
	internal interface CTR {
	Dictionary<string, ApplicationInfo> JE {
	get;
	}ApplicationInfo WE {
	get;
	}GKR PE {
	get;
	}DateTime NextUpdateCheck {
	// NextUpdateCheck and NextUpdateCheckInterval are both settable, so callers can reschedule the
	// next update check.
	get; set;
	}TimeSpan NextUpdateCheckInterval {
	get; set;
	}event EventHandler<RYR> O;event EventHandler<QYR> C;bool HE(string name);void KR(TYR type);void KR(TYR type,TimeSpan interval);void KR(ApplicationInfo application,TYR type);void KR(ApplicationInfo application,TYR type, TimeSpan interval);void KR(string name,TYR type);void KR(string name,TYR type, TimeSpan interval);void ER(string name);long RR(TYR type);long RR(TYR type, ApplicationInfo application);string QR(ApplicationInfo application,TYR type);void SR();void SR(bool flag);void SR(System.Action callback);void SR(System.Action callback, bool flag);void TR(DataSet data,ApplicationInfo application,out ApplicationInfo result,ProgressCallback progress);void MR();bool YR(string name);void ZR(ApplicationInfo application);void GR(System.Action<CTR> action);void DR();void OR(ApplicationInfo application);void BR(GKR value);void BR(GKR value,bool flag);
	}
}
