/*
 * Two internal constant key strings for the push registration and project IDs.
 */
namespace Pelvedor.Droid
{
	internal sealed class GcmSettingKeys
	{
		internal const string RegisterIdKey = "gcm_push_registerid";

		internal const string ProjectIdKey = "gcm_push_projectid";
	}
}
