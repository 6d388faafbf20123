/*
 * Declares a contract over a string-keyed dictionary of ApplicationInfo (JE), a current
 * application (WE) and item (PE), with change events for both. Its methods come in overload
 * families: KR takes a cache type plus an optional application or name and an optional interval,
 * RR returns a long for a cache type, optionally per application, SR takes an optional callback
 * and flag, and BR takes an item and an optional flag. TR reads a DataSet and hands back an
 * ApplicationInfo through an out parameter, reporting through a ProgressCallback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Pelvedor;

namespace A {
	internal interface CTR {
	Dictionary<string, ApplicationInfo> JE {
	get;
	}ApplicationInfo WE {
	get;
	}Pelvedor.ApplicationItem PE {
	get;
	}DateTime NextUpdateCheck {
	get; set;
	}TimeSpan NextUpdateCheckInterval {
	get; set;
	}event EventHandler<Pelvedor.Services.ApplicationChangedEventArgs> O;event EventHandler<Pelvedor.Services.ApplicationItemChangedEventArgs> C;bool HE(string name);void KR(Pelvedor.Services.ApplicationCacheType type);void KR(Pelvedor.Services.ApplicationCacheType type,TimeSpan interval);void KR(ApplicationInfo application,Pelvedor.Services.ApplicationCacheType type);void KR(ApplicationInfo application,Pelvedor.Services.ApplicationCacheType type, TimeSpan interval);void KR(string name,Pelvedor.Services.ApplicationCacheType type);void KR(string name,Pelvedor.Services.ApplicationCacheType type, TimeSpan interval);void ER(string name);long RR(Pelvedor.Services.ApplicationCacheType type);long RR(Pelvedor.Services.ApplicationCacheType type, ApplicationInfo application);string QR(ApplicationInfo application,Pelvedor.Services.ApplicationCacheType type);void SR();void SR(bool flag);void SR(System.Action callback);void SR(System.Action callback, bool flag);void TR(DataSet data,ApplicationInfo application,out ApplicationInfo result,ProgressCallback progress);void MR();bool YR(string name);void ZR(ApplicationInfo application);void GR(System.Action<CTR> action);void DR();void OR(ApplicationInfo application);void BR(Pelvedor.ApplicationItem value);void BR(Pelvedor.ApplicationItem value,bool flag);
	}
}
