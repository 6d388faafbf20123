/*
 * Declares a service client that connects to a URL, returns data sets by name, id, key or version,
 * or returns changes since an unsigned point, and raises transfer and progress events. It also
 * declares a key-value device info store, an error delegate, an animation enum and a generic
 * consumer.
 */
namespace A {
	using System;
	using System.Data;

	internal interface IServiceClient {

		void Connect(string url);

		DataSet GetData(string name, string key, string version);

		DataSet GetData(Guid id, string key);

		/// <summary>
		/// The since parameter is an unsigned long, so it can never be negative.
		/// </summary>
		DataSet GetChanges(Guid id, ulong since, bool full);

		DataSet GetChanges(ulong since);

		DataSet GetData(string name);

		DataSet GetData(string name, ulong version);

		DataSet GetChanges(string name, ulong since);

		event TransferProgressDelegate TransferProgress;
		event Pelvedor.ProgressCallback Progress;
	}

	internal delegate void DeviceErrorHandler(object exceptionObject);

	internal interface IDeviceInfo {

		void Initialize();
		void SetValue(string key, string value);
		string GetValue(string key);
		string GetValue(string key, string defaultValue);
		string DeviceID { get; }
		string Platform { get; }
		string Version { get; }
		/// <summary>
		/// Width and height come back as out parameters, which every implementation must assign
		/// before returning.
		/// </summary>
		void GetScreenSize(out int width, out int height);
	}

	internal enum AnimationKind : int {
		Value0 = 0, Value1 = 1, Value2 = 2, Value3 = 3, Value4 = 4
	}

	internal interface IConsumer<T> {
		void Consume(T item);
	}
}
