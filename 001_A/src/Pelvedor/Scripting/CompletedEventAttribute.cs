using System;

namespace Pelvedor.Scripting
{
	/// <summary>
	/// Marks a script method that finishes later: the script carries on when the method's
	/// library raises the event of that name, not when the method returns.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	internal sealed class CompletedEventAttribute : Attribute
	{
		public CompletedEventAttribute(string eventName)
		{
			EventName = eventName;
		}

		public string EventName { get; private set; }
	}
}
