/*
 * Shows or removes messages by Guid and restores them from an Android Bundle; the shorter Show
 * overload defaults its mode to CNG.Z.
 */
using System;

using Android.OS;

namespace Pelvedor.Core
{
	internal interface IMessagePresenter
	{
		void Show(Guid id, string title, string message, DateTime date, string url, XTG type);
		void Show(Guid id, string title, DateTime date, string url, XTG type, CNG mode = CNG.Z);
		void Remove(Guid id);
		void Restore(Bundle state, bool isNew);
	}
}
