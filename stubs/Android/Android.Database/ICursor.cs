// Stand-in for Mono.Android's Android.Database.ICursor: rows read one at a time.
using System;
using Android.Runtime;

namespace Android.Database
{
	public partial interface ICursor : IJavaObject, IDisposable
	{
		int Count { get; }

		bool MoveToFirst();

		int GetColumnIndexOrThrow(string columnName);

		int GetInt(int columnIndex);

		string GetString(int columnIndex);

		void Close();
	}
}
