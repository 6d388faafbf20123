using Pelvedor;

namespace A
{
	/// <summary>
	/// The name that copies (AppEnvironment, AppState.2, EAT) give the runtime: IU is the running
	/// RuntimeBase.Base.
	/// </summary>
	internal static class WP
	{
		internal static RuntimeBase IU
		{
			get { return RuntimeBase.Base; }
		}
	}
}
