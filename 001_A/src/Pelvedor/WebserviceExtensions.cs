using System;
using System.Linq;
using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// Class extending AMWebservice with methods that are interesting but don't really make sense in the original PCL.
	/// </summary>
	internal static class WebserviceExtensions
	{
		/// <summary>
		/// Sets the value for an InputParameter.
		/// Will do nothing if the parameterName is not found in the instance.
		/// </summary>
		/// <param name="instance">The AMWebservice instance that contains the InputParameters.</param>
		/// <param name="parameterName">The name of the parameter to set the value to.</param>
		/// <param name="value">The value to set to the parameter.</param>
		/// <returns>The instance.</returns>
		internal static AMWebservice SetValueForInputParameter(this AMWebservice instance, string parameterName, object value)
		{
			// Throws on a null instance or a blank name. An unknown name, matched without regard
			// to case, is ignored, and the instance is still returned so calls can be chained.
			Arg.NotNull("instance", instance);
			Arg.NotNullOrWhiteSpace("parameterName", parameterName);

			var parameter = instance.InputParameters.FirstOrDefault(param => string.Equals(param.Name, parameterName, StringComparison.OrdinalIgnoreCase));
			if (parameter != null)
			{
				parameter.SetValue(value);
			}

			return instance;
		}
	}
}
