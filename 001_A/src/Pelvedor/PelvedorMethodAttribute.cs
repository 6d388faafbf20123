using System;

namespace Pelvedor
{
	/// <summary>
	/// Marks a method as a command that configuration and templates may call (see CommandHandler,
	/// which finds commands by this attribute and the method's name). MethodName, when given, is the
	/// name a caller asks for, e.g. "CreateChangePasswordApplicationItem".
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	internal sealed class PelvedorMethodAttribute : Attribute
	{
		public PelvedorMethodAttribute()
		{
		}

		public PelvedorMethodAttribute(string methodName)
		{
			MethodName = methodName;
		}

		public string MethodName { get; private set; }
	}
}
