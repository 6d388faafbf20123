namespace Pelvedor.Scripting
{
	/// <summary>
	/// Exposes a settable request.
	/// </summary>
	internal interface LMC<T>
	{
		ORB<T> MK { get; set; }
	}
}
