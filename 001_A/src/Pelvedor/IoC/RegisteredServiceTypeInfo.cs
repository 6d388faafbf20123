using System;

namespace Pelvedor.IoC
{
	/// <summary>
	/// A registration in the service locator (kept under its service type and tag): the type that implements
	/// it, its lifetime, and the container that registered it (only that container builds instances of it).
	/// </summary>
	internal class RegisteredServiceTypeInfo
	{
		internal Type ImplementingType { get; private set; }
		internal RegistrationType RegistrationType { get; private set; }
		internal object OriginalContainer { get; private set; }

		public RegisteredServiceTypeInfo(Type declaringType, Type implementingType, object tag, RegistrationType registrationType, object originalContainer)
		{
			Arg.NotNull("declaringType", declaringType);
			Arg.NotNull("implementingType", implementingType);

			ImplementingType = implementingType;
			RegistrationType = registrationType;
			OriginalContainer = originalContainer;
		}
	}
}
