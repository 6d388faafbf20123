// VQI is the name that other copies of the framework (SBI, TWI, IIB, HUI, CustomerCardController, ...) give to the
// application service: the alias makes it Pelvedor.Services.IApplicationService, and the part below gives its
// members the names that these copies call.
global using VQI = Pelvedor.Services.IApplicationService;

using System;
using System.Collections.Generic;

namespace Pelvedor.Services
{
	/// <summary>
	/// The members of <see cref="IApplicationService"/> under the names that VQI's callers give them: XU the current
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
