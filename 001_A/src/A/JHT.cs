using Pelvedor;
using Pelvedor.DataModel;

namespace A
{
	/// <summary>
	/// <see cref="WebserviceExtensions"/> under the name that a copy of the framework in this folder (A/TFJ.cs, a
	/// version of Widgets/Music/MusicController.Partner.cs) gives it: G sets the value of an input parameter.
	/// </summary>
	internal static class JHT
	{
		internal static AMWebservice G(AMWebservice instance, string parameterName, object value)
		{
			return instance.SetValueForInputParameter(parameterName, value);
		}
	}
}
