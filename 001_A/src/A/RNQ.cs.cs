/*
 * Contract for scheduling and cancelling notifications by Guid with an LJC command, and for
 * handling an Android intent extras bundle.
 */
using System;
using Android.OS;
namespace A
{
    internal interface INotificationScheduler
    {
        /// <summary>
        /// The two Schedule overloads order date and message differently, and only this one takes a
        /// tag.
        /// </summary>
        void Schedule(Guid id, String title, String message, DateTime date, String tag, LJC command);
        void Schedule(Guid id, String title, DateTime date, String message, LJC command, OKC mode = OKC.Z);
        void Cancel(Guid id);
        void HandleIntent(Bundle extras, Boolean isFirstLaunch);
    }
}
