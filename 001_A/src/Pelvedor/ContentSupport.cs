/*
 * Declares a request priority enum and the contracts for dialogs, navigation, a data service
 * client that returns System.Data.DataSet results, question handling and synchronization;
 * ISynchronizer ties in through its Client property, which holds the IDataServiceClient it works
 * against.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Pelvedor
{
	/// <summary>
	/// Members take the implicit values 0, 1 and 2, so Low &lt; Normal &lt; High when compared as
	/// numbers.
	/// </summary>
	internal enum RequestPriority
	{
		Low,
		Normal,
		High
	}

	internal interface IDialogService
	{
		void Show(string title, string message);

		void Show(string title, string message, Services.MessageType style);

		void Show(string title, string message, int duration);

		void Show(string title, string message, Services.MessageType style, int duration);

		/// <summary>
		/// buttons is a params array, so labels can be passed inline after the callback, which
		/// receives an int.
		/// </summary>
		void Show(string title, string message, Action<int> onSelected, params string[] buttons);
	}

	internal interface INavigationHandler
	{
		void Open(global::A.MSC item);
	}

	internal interface IDataServiceClient
	{
		void SetServiceUrl(string url);

		event TransferProgressDelegate TransferProgress;

		event ProgressCallback Progress;

		System.Data.DataSet GetApplication(string name, string user, string password);

		System.Data.DataSet GetApplication(Guid applicationId, string version);

		System.Data.DataSet GetChanges(Guid applicationId, ulong since, bool full);

		System.Data.DataSet GetById(ulong id);

		System.Data.DataSet GetByKey(string key);

		System.Data.DataSet GetUpdates(string key, ulong since);

		System.Data.DataSet GetData(string key, ulong since);
	}

	internal interface IQuestion
	{
		VTQuestionType QuestionType
		{
			get;
			set;
		}

		VTQuestion Question
		{
			get;
			set;
		}

		List<global::MZC> AnswerOptions
		{
			get;
			set;
		}

		IEnumerable<VTAnswer> GetAnswers();

		void Reset();
	}

	internal interface ISynchronizer
	{
		List<string> Download(string path, ProgressCallback progress = null, bool force = false);

		int Import(System.Data.DataSet data, ApplicationInfo application);

		int Merge(System.Data.DataSet target, System.Data.DataSet source);

		/// <summary>
		/// Because updated is an out parameter, each implementation must assign it on every path
		/// that returns normally.
		/// </summary>
		void Update(ApplicationInfo current, out ApplicationInfo updated);

		void Cleanup();

		IDataServiceClient Client
		{
			get;
			set;
		}
	}
}
