using System;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Java.IO;
using Java.Nio;
using Java.Security;
using Java.Security.Cert;
using Newtonsoft.Json.Linq;
using Pelvedor;
using Pelvedor.DataModel;
using Pelvedor.Services;
using Environment = Android.OS.Environment;

namespace A
{
	interface TKC
	{
		bool D { get; set; }

		string G { get; set; }

		/// <summary>
		/// The ApplicationInfo parameter defaults to null, so Y can be called with no argument.
		/// </summary>
		System.Threading.Tasks.Task Y(Pelvedor.ApplicationInfo T = null);

		/// <summary>
		/// Y defaults to LocalNotificationRepeatInterval.None when it is omitted (twin: INotificationService.CreateLocalNotification).
		/// </summary>
		Guid I(string T, DateTime C, string D, ArgumentStore G, LocalNotificationRepeatInterval Y = LocalNotificationRepeatInterval.None);
		
		Guid I(Guid T, string C, DateTime D, string G, ArgumentStore Y, LocalNotificationRepeatInterval I = LocalNotificationRepeatInterval.None);

		void J(Guid T);

		void N(string T);
		
		void X(Type T);
		
		/// <summary>
		/// The generic X requires T to be an ICommandMethodLibrary, while the Type overload has no
		/// compile-time constraint.
		/// </summary>
		void X<T>() where T : ICommandMethodLibrary;

		/// <summary>
		/// W returns bool and U returns Task&lt;bool&gt; for the same Guid parameter. Z and H, Q
		/// and O, and V and R follow the same pattern.
		/// </summary>
		bool W(Guid T);

		System.Threading.Tasks.Task<bool> U(Guid T);

		bool Z(Guid T);

		System.Threading.Tasks.Task<bool> H(Guid T);

		bool Q();

		System.Threading.Tasks.Task<bool> O();

		bool V();

		System.Threading.Tasks.Task<bool> R();
	}
}
