// The stand-in's side of the app's manifest: the classes that the app declares ([BroadcastReceiver], [Service]) with
// an [IntentFilter] that takes an action, as the system finds them to deliver a broadcast or a push service's event.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;

namespace Android.Content
{
	internal static class DeclaredComponents
	{
		/// <summary>The classes of the kind (a receiver's or a service's base) declared with a filter that takes the action.</summary>
		internal static List<Type> For<TKind>(string action)
		{
			return AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(DeclaredComponents).Assembly).SelectMany(Types)
				.Where(t => typeof(TKind).IsAssignableFrom(t) && !t.IsAbstract
					&& (t.IsDefined(typeof(BroadcastReceiverAttribute), false) || t.IsDefined(typeof(ServiceAttribute), false))
					&& t.GetCustomAttributes<IntentFilterAttribute>(false).Any(f => f.Actions.Contains(action)))
				.ToList();
		}

		static IEnumerable<Type> Types(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(t => t != null);
			}
		}
	}
}
