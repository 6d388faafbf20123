/*
 * Declares only contracts and enums for namespace A, with no behavior of its own: a generic item
 * navigator, a callback for device record results, an HTTP transfer API that answers every call
 * with a DataSet, a DataSet store keyed by web service source, a session key-value store, and
 * platform services. Implementations live elsewhere and must match these signatures.
 */
namespace A {
using Pelvedor;
using Pelvedor.Components.Animation;
using Pelvedor.DataModel;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;


/// <summary>
/// Next and Previous take the reference item as an argument rather than reading Current, so a
/// caller can step from any item.
/// </summary>
internal interface IItemNavigator<T> {
	T Next(T item);
	T Previous(T item);
	T Current { get; set; }
	int Count { get; }
	int CurrentIndex { get; }
	void Reload();
}

internal interface IAnimatedTransition {
	void Animate(Pelvedor.Components.Animation.Transition.TransitionInfo info);
}


/// <summary>
/// Each outcome of a device request has its own method, so denial, redirect and unknown responses
/// are handled apart from the records.
/// </summary>
internal interface IDeviceRecordCallback {
	void Received(FOL record);
	void Completed();
	void Reset();
	void DeviceDenied();
	void Redirect(string url);
	void Unknown();
}

internal interface IHttpTransfer {
	void SetServer(string address);
	DataSet Logon(string userName, string password, string device);
	/// <summary>
	/// Logon can use a user name and password or a Guid, and both forms also take a device string.
	/// </summary>
	DataSet Logon(Guid id, string device);
	DataSet GetData(Guid id, ulong version, bool full);
	DataSet GetFile(ulong id);
	DataSet Execute(string command);
	DataSet Upload(string data, ulong version);
	DataSet Download(string name, ulong version);
	event TransferProgressDelegate TransferProgress;
	event ProgressCallback Progress;
}

internal interface ISyncStore {
	/// <summary>
	/// Because merge defaults to true, a call that leaves it out passes true.
	/// </summary>
	void Save(DataSet data, Pelvedor.DataModel.AMWebservice source, bool merge = true);
	DataSet FromJson(Pelvedor.DataModel.AMWebservice source, JToken json);
	DataSet FromText(Pelvedor.DataModel.AMWebservice source, string text);
	DataSet FromXml(Pelvedor.DataModel.AMWebservice source, System.Xml.Linq.XDocument document);
	void Clear(Pelvedor.DataModel.AMWebservice source);
	DataSet Load(Pelvedor.DataModel.AMWebservice source);
	DataSet Load(Pelvedor.DataModel.AMWebservice source, bool allowEmpty);
	DateTime GetTimestamp(Pelvedor.DataModel.AMWebservice source);
	string GetVersion(Pelvedor.DataModel.AMWebservice source);
	bool Exists(Pelvedor.DataModel.AMWebservice source);
}

/// <summary>
/// C# requires the handler to assign compressed before it returns, so the compressed bytes always
/// come back beside the result.
/// </summary>
internal delegate TResult CompressHandler<TRequest, TResult>(byte[] input, ICacheRequest<TRequest> request, out byte[] compressed);

internal enum ListViewMode {
	Default,
	Compact,
	Detailed,
	Grid,
	Custom
}

internal interface IListFragment {
	Func<CMSListContent, bool> Filter { get; }
	bool IsFiltered { get; }
	Pelvedor.CMSList ListDefinition { get; }
}

internal interface ISessionStorage {
	bool IsLoaded();
	Dictionary<string, object> GetValues(Pelvedor.ApplicationItem scope);
	bool Load();
	object GetValue(string key, object defaultValue);
	object GetValue(string key, object defaultValue, Pelvedor.ApplicationItem scope);
	/// <summary>
	/// Each overload adds one argument to the one before it, first the scope and then the
	/// CoffeeEncryption kind.
	/// </summary>
	object GetValue(string key, object defaultValue, Pelvedor.ApplicationItem scope, CoffeeEncryption kind);
	ApplicationUser GetUser();
	ApplicationUser GetUser(Guid id);
	Dictionary<string, AMUserSetting> GetItems();
	void Save();
	void Clear();
	void Reset();
	void SetValue(string key, object value);
	void SetValue(string key, object value, Pelvedor.ApplicationItem scope);
	void SetValue(string key, object value, Pelvedor.ApplicationItem scope, CoffeeEncryption kind);
	void SetUser(ApplicationUser user);
}

internal enum CalcResultKind {
	Number,
	Text
}

internal enum CommandState {
	Pending,
	Running,
	Succeeded,
	Failed,
	Cancelled
}

internal interface IPlatformServices {
	void HideProgress();
	void ShowProgress(string title, string message);
	string Localize(string key);
	string Localize(string key, string locale);
	string DeviceID { get; }
	string OSRelease { get; }
	string SdkVersion { get; }
	/// <summary>
	/// Width and height come back through out parameters, so the implementation must assign both.
	/// </summary>
	void GetDisplaySize(out int width, out int height);
}


internal enum PhoneNumberKind {
	Mobile,
	Home,
	Work
}

}
