/*
 * Two lookups: the view controller for a layout, and the web service registered under a data
 * provider id.
 */
using System;
using System.Linq;

using Pelvedor;
using static Pelvedor.Environment;

namespace A
{
    partial class DataListController
    {
        internal XMJ getFragmentWithLayout(DataListView layout)
        {
            // First controller whose ViewType matches, or null.
            var listController = controllers.FirstOrDefault(item => item.ViewType == layout);
            return listController;
        }


        PGT DataProviderSource(Guid dataProviderId)
        {
            // Guid.Empty means no provider is configured.
            if (object.Equals(Guid.Empty, dataProviderId))
            {
                return null;
            }

            Pelvedor.ApplicationInfo applicationInfo = Pelvedor.IoC.ServiceLocator.Default.Resolve<JAT>().SJ;
            if (applicationInfo != null)
            {
                return applicationInfo.Webservices.FirstOrDefault(webservice => webservice.Id == dataProviderId);
            }

            // Without application info, PET.TJ receives the id and null is returned.
            PET.TJ(BWU.J(158452), dataProviderId);
            return null;
        }
    }
}
