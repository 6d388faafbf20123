using System;
using System.Collections.Generic;

namespace Pelvedor.Services
{
	/// <summary>
	/// The members of <see cref="IApplicationService"/> under the names that the copies give them: XU the current
	/// application, PU the installed applications, KI sets the current application, QI loads the list, D is the
	/// current application's change event.
	/// </summary>
	internal partial interface IApplicationService
	{
		ApplicationInfo XU => CurrentApplication;

		Dictionary<string, ApplicationInfo> PU => InstalledApplications;

		void KI(ApplicationInfo newApplication) => SetCurrentApplication(newApplication);

		void QI() => LoadApplications();

		event EventHandler<ApplicationChangedEventArgs> D
		{
			add { CurrentApplicationChanged += value; }
			remove { CurrentApplicationChanged -= value; }
		}
	}
}
