namespace Pelvedor.Services
{
	internal partial interface IApplicationService
	{
		/// <summary>
		/// <see cref="CurrentApplication"/> under the name QJ that the copies give it.
		/// </summary>
		ApplicationInfo QJ => CurrentApplication;
	}
}
