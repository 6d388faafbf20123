using System;
using Pelvedor.IoC;

namespace Pelvedor
{
	/// <summary>
	/// Registers the class as the instance of a service type; being a ServiceRegistrationAttribute,
	/// ServiceLocator.RegisterByServiceRegistrationAttribute registers it.
	/// </summary>
	internal sealed class InstanceAttribute : Pelvedor.IoC.ServiceRegistrationAttribute
	{
		public InstanceAttribute(Type serviceType, RegistrationType registrationType, object tag) : base(serviceType, registrationType, tag)
		{
		}
	}
}
