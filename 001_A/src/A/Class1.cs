/*
 * Declares shared contracts: delegates for parsing raw bytes against a request and for starting
 * asynchronous work, integer-backed enums for activation, completion, orientation and log
 * severity, and interfaces for list items, request entries, data set synchronization, cursors and
 * records. One concrete class, ActionBinding, evaluates its value source against a data context
 * and passes the result to a supplied action.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;

namespace A
{


	/// <summary>
	/// The caller chooses the result type, and the parser gets both the bytes and the request entry
	/// they belong to.
	/// </summary>
	internal delegate TResult OutputParser<TId, TResult>(byte[] input, IRequestEntry<TId> request);

	internal enum ActivationState : int
	{
		Disabled = 0,
		Enabled = 1,
	}


	internal delegate void AsyncStarter<T>(CompletedHandler<T> completedHandler);

	internal interface IListItem
	{
		Guid Id { get; }
		string Title { get; }
		string Image { get; }
		string Description { get; }
		DateTime? Date { get; }
		string Url { get; }
		string Subtitle { get; }
		Pelvedor.CMSListContent GetContent(string key);
	}


	internal enum CompletionLevel : int
	{
		None = 0,
		Partial = 1,
		Full = 2,
	}

	internal delegate void SenderHandler(AGJ sender);


	internal enum ScreenOrientationKind : int
	{
		Portrait = 0,
		Landscape = 1,
	}

	internal interface IRequestEntry<TId>
	{
		TId ID { get; set; }
		object Result { get; set; }
		string URL { get; set; }
		string OutputPath { get; set; }
		string FallBackOutputPath { get; set; }
		bool SaveEncrypted { get; set; }
		string EncryptionToken { get; set; }
		/// <summary>
		/// Uses the same TId as its owner, so every entry in a chain shares one id type.
		/// </summary>
		IRequestEntry<TId> ContinueWith { get; set; }
		Dictionary<string, object> Arguments { get; set; }
		WebHeaderCollection WebHeaderCollection { get; set; }
		void Complete();
		void Fail(Exception exception);
		bool GetBoolArgument(string key, bool defaultValue);
		T GetArgument<T>(string key, T defaultValue);
	}

	internal interface IDataSetSynchronizer
	{
		bool IsValid(DataSet dataSet, Pelvedor.ApplicationInfo applicationInfo);
		bool IsUpToDate(DataSet dataSet, Pelvedor.ApplicationInfo applicationInfo);
		void Update(Pelvedor.ApplicationInfo applicationInfo, Action onCompleted);
		void GetState(Pelvedor.ApplicationInfo applicationInfo, out VIJ state);
	}

	/// <summary>
	/// Levels rise from Verbose (0) to Fatal (5), so they can be compared as integers.
	/// </summary>
	internal enum LogSeverity : int
	{
		Verbose = 0,
		Debug = 1,
		Info = 2,
		Warning = 3,
		Error = 4,
		Fatal = 5,
	}






	internal interface ICursor<T>
	{
		T Next(T item);
		T Previous(T item);
		T Current { get; set; }
		int Count { get; }
		int Index { get; }
		void Reset();
	}

	internal interface IRecord
	{
		bool IsValid { get; }
		string Name { get; }
		int Width { get; }
		int Height { get; }
		string Type { get; }
		object GetValue(string key);
	}








	/// <summary>
	/// Binds a control to a value source by handing each evaluated value to one action, together
	/// with a flag.
	/// </summary>
	internal sealed class ActionBinding : AQZ
	{
		private readonly Action<Pelvedor.Scripting.ControlProxy, object, bool> action;

		public ActionBinding(Pelvedor.Scripting.ControlProxy control, JDZ valueSource, Action<Pelvedor.Scripting.ControlProxy, object, bool> action) : base(control, valueSource)
		{
			LSZ.J(action);
			this.action = action;
		}

		public override void J(object dataContext)
		{
			// Passes false as the flag, which is the only difference from Z.
			action(Q, gaz.J(dataContext), false);
		}

		public override void Z(object dataContext)
		{
			// Passes true as the flag, with the same control and evaluated value as J.
			action(Q, gaz.J(dataContext), true);
		}
	}
}
