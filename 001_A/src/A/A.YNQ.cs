/*
 * Declares a reminder scheduler that schedules and cancels notifications keyed by GUID and handles
 * a notification's Android extras bundle, noting whether from launch.
 */
using System;
using Pelvedor;


namespace A
{
	internal interface IReminderScheduler
	{
		void Schedule(Guid id, string title, string message, DateTime time, string data, FEA options);

		void Schedule(Guid id, string title, DateTime time, string data, FEA options, OptimizationTarget target = OptimizationTarget.Default);
		void Cancel(Guid id);

		void HandleNotification(Android.OS.Bundle extras, bool fromLaunch);
	}
}
