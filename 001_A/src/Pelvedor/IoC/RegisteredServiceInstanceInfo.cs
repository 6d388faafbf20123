/*
 * A registration record that also holds the object to hand out. The implementing type is read from
 * the instance's runtime type, so the instance must not be null.
 */
using System;

namespace Pelvedor.IoC
{
	internal class RegisteredServiceInstanceInfo : RegisteredServiceTypeInfo
	{
		internal object ImplementingInstance { get; private set; }

		public RegisteredServiceInstanceInfo(Type declaringType, object implementingInstance, RegistrationType registrationType, object tag, object originalContainer)
			: base(declaringType, implementingInstance.GetType(), tag, registrationType, originalContainer)
		{
			ImplementingInstance = implementingInstance;
		}
	}
}
