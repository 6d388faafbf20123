using Pelvedor;

namespace A
{
	/// <summary>
	/// An analytics provider as a copy of the framework in this folder (REL, GoogleAnalyticsProvider's twin) names it:
	/// <see cref="Pelvedor.IAnalytics"/> with its members renamed in GoogleAnalyticsProvider's order (T Setup, J Shutdown,
	/// I StartSession, X StopSession, Y EnterWidget, D LeaveWidget). Each WEL is an IAnalytics: the framework's members
	/// hand on to the renamed ones.
	/// </summary>
	internal interface WEL : IAnalytics
	{
		void T(FOL settings);

		void J();

		void I();

		void X();

		void Y(string page);

		void D();

		void IAnalytics.Setup(Pelvedor.PropertyBag settings)
		{
			T(settings as FOL ?? new FOL(settings));
		}

		void IAnalytics.Shutdown()
		{
			J();
		}

		void IAnalytics.StartSession()
		{
			I();
		}

		void IAnalytics.StopSession()
		{
			X();
		}

		void IAnalytics.EnterWidget(string name)
		{
			Y(name);
		}

		void IAnalytics.LeaveWidget()
		{
			D();
		}
	}
}
