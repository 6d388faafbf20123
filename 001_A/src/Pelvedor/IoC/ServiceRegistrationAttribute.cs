/*
 * Marks a class for RegisterByServiceRegistrationAttribute, which registers it under ServiceType
 * with replace enabled. A class can carry at most one, and subclasses do not inherit it. The
 * shorter constructors default to a Singleton registration and a null tag, so
 * [ServiceRegistration(typeof(IFoo))] registers an untagged singleton for IFoo.
 */
using System;

namespace Pelvedor.IoC
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple=false, Inherited=false)]
	internal class ServiceRegistrationAttribute : Attribute
	{
		internal Type ServiceType { get; private set; }
		internal RegistrationType RegistrationType { get; private set; }
		internal object Tag { get; private set; }

		public ServiceRegistrationAttribute(Type serviceType) : this(serviceType, null)
		{
		}

		public ServiceRegistrationAttribute(Type serviceType, object tag) : this(serviceType, RegistrationType.Singleton, tag)
		{
		}

		public ServiceRegistrationAttribute(Type serviceType, RegistrationType registrationType) : this(serviceType, registrationType, null)
		{
		}

		public ServiceRegistrationAttribute(Type serviceType, RegistrationType registrationType, object tag)
		{
			Arg.NotNull("interfaceType", serviceType);

			ServiceType  = serviceType;
			RegistrationType = registrationType;
			Tag = tag;
		}
	}
}
