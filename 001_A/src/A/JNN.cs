using System;
using Pelvedor.IoC;

namespace A
{
	/// <summary>
	/// Service registration of this runtime version: VBNN.R registers the class as the
	/// implementation of ServiceType under Tag. Without a registration type it is a singleton.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	internal sealed class JNN : Attribute
	{
		public JNN(Type serviceType) : this(serviceType, RegistrationType.Singleton, null)
		{
		}

		public JNN(Type serviceType, RegistrationType registrationType) : this(serviceType, registrationType, null)
		{
		}

		public JNN(Type serviceType, RegistrationType registrationType, object tag)
		{
			ServiceType = serviceType;
			RegistrationType = registrationType;
			Tag = tag;
		}

		public Type ServiceType { get; private set; }
		public RegistrationType RegistrationType { get; private set; }
		public object Tag { get; private set; }
	}
}
