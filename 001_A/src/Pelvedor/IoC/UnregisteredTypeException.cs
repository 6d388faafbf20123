/*
 * The message names the type's full name when a type is given, and falls back to a general message
 * when the type is null.
 */
using System;

namespace Pelvedor.IoC
{
	[Serializable]
	internal class UnregisteredTypeException : Exception
	{
		public UnregisteredTypeException()
		{
		}

		public UnregisteredTypeException(Type serviceType) :
			base(serviceType != null
				? string.Format("The service with type '{0}' has not been registered with the Service Locator and could not be resolved.", serviceType.FullName)
				: "The requested service has not been registered with the Service Locator and could not be resolved.")
		{
		}
	}
}
