/*
 * An attribute that holds a required and a preferred minimum Android SDK version as plain strings,
 * stored without checks; only one is allowed per target.
 */
using System;

namespace Pelvedor.Addins
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    internal sealed class MinimumAndroidSDKVersionAttribute : Attribute
    {
        public MinimumAndroidSDKVersionAttribute(string requiredVersion, string preferedVersion)
        {
            this.RequiredVersion = requiredVersion;
            this.PreferedVersion = preferedVersion;
        }

        internal string RequiredVersion { get; set; }
        internal string PreferedVersion { get; set; }
    }
}
