namespace A
{
    using Pelvedor;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// This object is a data model that carries a path.
    /// </summary>
    internal sealed class WebserviceListModel : HCU
    {
        /// <summary>
        /// This object is an instance variable for the Path property.
        /// </summary>
        private string path;

        /// <summary>
        /// This property gets/sets the path of the data model.
        /// </summary>
        internal string Path
        {
            get
            {
                return path;
            }

            set
            {
                path = value;
            }
        }
    }

    /// <summary>
    /// This object exposes the lists of a webservice to scripts by name or id.
    /// </summary>
    internal sealed class WebserviceListProperties : Pelvedor.Scripting.IScriptableProperties
    {
        /// <summary>
        /// This is an instance variable for the application context.
        /// </summary>
        private readonly VQI applicationContext = Pelvedor.IoC.ServiceLocator.Default.Resolve<VQI>();

        /// <summary>
        /// The private constructor cannot be used directly; the internal constructor chains to it
        /// so the application context field is initialised first.
        /// </summary>
        private WebserviceListProperties()
        {
        }

        /// <summary>
        /// This constructor creates a new instance of this object around the given webservice.
        /// </summary>
        /// <param name="webservice"></param>
        internal WebserviceListProperties(ONI webservice) : this()
        {
            // The webservice is checked here because GetApplication and GetProperty use it on
            // every lookup.
            BHI.N(WEB.U(234343), webservice);
            Webservice = webservice;
        }


        /// <summary>
        /// This property gets the webservice whose lists are exposed.
        /// </summary>
        internal ONI Webservice { get; private set; }

        /// <summary>
        /// This method returns the current application if it knows the webservice.
        /// </summary>
        /// <returns></returns>
        private ApplicationInfo GetApplication()
        {
            ApplicationInfo app = applicationContext.XU;
            // No application, or the Empty one, means there is no CMS data to search.
            if (app == null || app == ApplicationInfo.Empty)
            {
                return null;
            }

            // The application is returned only when it knows this webservice's list definitions.
            if (app.akh(Webservice.BV) != null)
            {
                return app;
            }

            return null;
        }

        /// <summary>
        /// This method is used to retrieve the list of the webservice with the given name or id.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public object GetProperty(string name)
        {
            BHI.U(WEB.U(85645), name);
            ApplicationInfo app = GetApplication();
            if (app == null)
            {
                return null;
            }

            // A name matches either a list name ignoring case or an id taken from the same text;
            // the first matching definition is used.
            WebserviceListModel definition = Webservice.BV.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase) ||
                                                      x.Id == ZRI.ams(name));
            if (definition == null)
            {
                ZWI.C(WEB.U(234157), new object[] { name });
                return null;
            }

            CMSList content = null;

            // Lookups lock on the shared CmsData object so they match any other code that locks
            // it.
            lock (app.CmsData)
            {
                content = app.CmsData.G(definition.Id);
            }

            // A known definition whose list is missing from CmsData is logged and gives null, the
            // same as an unknown name.
            if (content != null)
            {
                return content;
            }
            else
            {
                ZWI.C(WEB.U(234256), new object[] { name });
                return null;
            }
        }

        /// <summary>
        /// This method is used to set the webservice list with the given name in the scripting context.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void SetProperty(string name, object value)
        {
            // Setting a webservice list from this interface is not supported.
        }

        /// <summary>
        /// This method returns no property type; the types of webservice lists are not exposed.
        /// </summary>
        /// <returns></returns>
        public Type GetPropertyType(string name)
        {
            return null;
        }

        /// <summary>
        /// This method returns no method; webservice lists expose no methods.
        /// </summary>
        /// <returns></returns>
        public MethodInfo GetMethod(string name, List<Type> types)
        {
            return null;
        }
    }
}
