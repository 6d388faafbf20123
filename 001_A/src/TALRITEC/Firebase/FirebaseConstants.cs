namespace TALRITEC.Firebase
{
    /// <summary>
    /// Preference key names for push registration values; all members are const, so reading them
    /// needs no instance.
    /// </summary>
    internal sealed class FirebaseConstants
    {
        /// <summary>
        /// Key for the registration id.
        /// </summary>
        internal const string RegistrationIdKey = "gcm_push_registerid";
        /// <summary>
        /// Key for the project id.
        /// </summary>
        internal const string ProjectIdKey = "gcm_push_projectid";

        public FirebaseConstants()
        {
        }
    }
}
