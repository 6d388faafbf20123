namespace Pelvedor
{
	/// <summary>
	/// The data service's name for Tracer.
	/// </summary>
	internal sealed class AppTrace : Tracer
	{
		AppTrace()
		{
		}
	}
}
