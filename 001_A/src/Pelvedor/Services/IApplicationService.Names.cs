using System;
using System.Collections.Generic;
using System.Data;

namespace Pelvedor.Services
{
	/// <summary>
	/// The members of <see cref="IApplicationService"/> under the names that the copies give them: Z the installed
	/// applications, G and U the current application and item, R and W their change events, XL and YL set them, V
	/// activates an application, JL loads an installed one, AL loads one from its structure, PL and ML load and save
	/// the list, LL deletes one, TL checks for an update, IL runs an operation under the service's lock.
	/// </summary>
	internal partial interface IApplicationService
	{
		Dictionary<string, ApplicationInfo> Z => InstalledApplications;

		ApplicationInfo G => CurrentApplication;

		// AQ is the current application too, as RLC's users (JYQ, KGQ) call it.
		ApplicationInfo AQ => CurrentApplication;

		ApplicationItem U => CurrentApplicationItem;

		event EventHandler<ApplicationChangedEventArgs> R
		{
			add { CurrentApplicationChanged += value; }
			remove { CurrentApplicationChanged -= value; }
		}

		event EventHandler<ApplicationItemChangedEventArgs> W
		{
			add { CurrentApplicationItemChanged += value; }
			remove { CurrentApplicationItemChanged -= value; }
		}

		void XL(ApplicationInfo newApplication) => SetCurrentApplication(newApplication);

		void YL(ApplicationItem newApplicationItem) => SetCurrentApplicationItem(newApplicationItem);

		bool V(string drawingNumber) => ActivateApplication(drawingNumber);

		bool JL(string drawingNumber) => LoadInstalledApplication(drawingNumber);

		void AL(DataSet applicationStructure, ApplicationInfo currentApplication, out ApplicationInfo newApplication, ProgressCallback progress)
			=> LoadApplication(applicationStructure, currentApplication, out newApplication, progress);

		void PL() => LoadApplications();

		void ML() => SaveApplications();

		void LL(string drawingNumber) => DeleteApplication(drawingNumber);

		void TL(bool force) => IsApplicationUpdateAvailable(force);

		void IL(Action<IApplicationService> operation) => PerformSynchronizedOperation(operation);
	}
}
