/*
 * Exposes values from the current application's CmsData to scripting through
 * IScriptableProperties. Each name is looked up among the paths of one NTN web service. The
 * application comes from a QIN that is resolved from the service locator when the object is built.
 * Every lookup first checks that the application exists and that its amp call finds a match for
 * the web service's paths. GetProperty returns null whenever one of its steps fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Pelvedor;
using Pelvedor.Scripting;

namespace A
{
    internal sealed class NAN : IScriptableProperties
    {
        private readonly QIN applicationService;

        #region Constructors
        internal NAN(NTN webservice)
            : this()
        {
            PEL.Q(OJK.N(106333), (object)webservice);
            Webservice = webservice;
        }

        private NAN()
        {
            // The internal constructor chains here first, so the QIN service is resolved before
            // Webservice is assigned.
            applicationService = Pelvedor.IoC.ServiceLocator.Default.Resolve<QIN>();
        }
        #endregion 

        internal NTN Webservice { get; private set; }

        private ApplicationInfo GetApplication()
        {
            var application = applicationService.G;
            if (application == null || application == ApplicationInfo.Empty)
            {
                Debug.WriteLine(OJK.N(201585));
                return null;
            }

            // The result of amp is only tested for null; the method returns the application
            // itself, not that result.
            var host = application.amp(Webservice.OT);
            if (host == null)
            {
                Debug.WriteLine(OJK.N(201646));
                return null;
            }
            return application;
        }

        #region IScriptableProperties Members

        public object GetProperty(string name)
        {
            PEL.N(OJK.N(18023), name);

            var application = GetApplication();
            if (application == null)
            {
                return null;
            }

            // locate the path from the name
            var path = Webservice.OT.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) || p.Id == BN.ael(name));

            // A path matches when its Name equals the requested name ignoring case, or when its Id
            // equals BN.ael(name); the first match in OT wins.
            if (path == null)
            {
                YK.U(OJK.N(201666), name);
                return null;
            }

            object o = null;
            // The CmsData read for the path Id runs under a lock on CmsData itself. A null result
            // is logged through YK.U and returned as null.
            lock (application.CmsData)
            {
                o = application.CmsData.I(path.Id);
            }
            if (o != null)
            {
                return o;
            }

            // report and exit
            YK.U(OJK.N(201765), name);
            return null;
        }

        public void SetProperty(string name, object value)
        {
        }

        public Type GetPropertyType(string name)
        {
            return null;
        }

        public MethodInfo GetMethod(string name, List<Type> types)
        {
            return null;
        }

        #endregion
    }
}
