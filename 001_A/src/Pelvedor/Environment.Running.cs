namespace Pelvedor
{
	internal static partial class Environment
	{
		/// <summary>
		/// Whether the app talks to the development servers (AppData.Environment).
		/// </summary>
		internal static bool IsDevelopment
		{
			get { return AppData.Environment == AMEnvironment.Development; }
		}

		/// <summary>
		/// Whether the app talks to the test servers (AppData.Environment).
		/// </summary>
		internal static bool IsTest
		{
			get { return AppData.Environment == AMEnvironment.Test; }
		}
	}
}
