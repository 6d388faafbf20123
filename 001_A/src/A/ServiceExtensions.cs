/*
 * Sets a named input parameter on an AMWebservice, matching the name ignoring case and using the
 * first match. A name with no matching parameter is ignored, and the service is returned for
 * chaining.
 */
using Pelvedor;
using Pelvedor.DataModel;
using System;
using System.Linq;

namespace A
{
    internal static class ServiceExtensions
	{
		internal static Pelvedor.DataModel.AMWebservice SetInputParameter(this Pelvedor.DataModel.AMWebservice service, string name, object value)
		{
			Guard.NotNull("Item", service);
			Guard.NotNullOrEmpty("InputParameter", name);
			WSInputParameter inputParameter = service.InputParameters.FirstOrDefault((WSInputParameter x) => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
			if (inputParameter != null)
			{
				inputParameter.SetValue(value, false);
			}
			return service;
		}
    }
}
