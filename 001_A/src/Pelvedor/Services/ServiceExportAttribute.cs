using System;
using Pelvedor.IoC;

namespace Pelvedor.Services
{
	/// <summary>
	/// Exports the class as the implementation of a service; being a ServiceRegistrationAttribute,
	/// ServiceLocator.RegisterByServiceRegistrationAttribute registers it.
	/// </summary>
	internal sealed class ServiceExportAttribute : Pelvedor.IoC.ServiceRegistrationAttribute
	{
		public ServiceExportAttribute(Type serviceType, RegistrationType registrationType) : base(serviceType, registrationType)
		{
		}
	}
}
