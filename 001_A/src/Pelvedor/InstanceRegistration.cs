/*
 * Records a pre-built object as a service registration: it passes the object's runtime type to the
 * base registration info and keeps the object for later retrieval.
 */
using System;

namespace Pelvedor
{
    sealed class InstanceRegistration : IoC.RegisteredServiceTypeInfo
    {
        public InstanceRegistration(Type type, object instance, Pelvedor.IoC.RegistrationType registrationType, object tag, object container)
            : base(type, instance.GetType(), tag, registrationType, container)
        {
            ImplementingInstance = instance;
        }
        object implementingInstance;

        /// <summary>
        /// The registered instance.
        /// </summary>
        internal object ImplementingInstance
        {
            get
            {
                return implementingInstance;
            }

            private set
            {
                implementingInstance = value;
            }
        }
    }
}
