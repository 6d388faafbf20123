/*
 * Declares two constant key names: one for a push registration id and one for a push project id.
 */
namespace A
{
    internal sealed class VLN
    {
        internal const string Q = "gcm_push_registerid";
        internal const string N = "gcm_push_projectid";
    }
}
