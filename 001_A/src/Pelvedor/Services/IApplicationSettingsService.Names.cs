namespace Pelvedor.Services
{
	/// <summary>
	/// The members of <see cref="IApplicationSettingsService"/> under the names of A/EWN (a copy of
	/// Widgets.CCRegistrationConfirmationController): W clears the pending sign-up.
	/// </summary>
	internal partial interface IApplicationSettingsService
	{
		void W() => ResetPendingAuthentication();
	}
}
