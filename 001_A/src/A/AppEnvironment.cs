/*
 * Collects application and device facts at startup and exposes them as static properties, together
 * with a string key/value settings store. Initialize must run first. It builds the services object
 * by reflection from the given assembly, reads version, product and configuration from that
 * assembly's metadata, and takes the data and cache folders from services. It then keeps a device
 * GUID through the settings methods, looks up a local IPv4 address, loads settings, and in
 * simulator mode takes identity values from the simulator configuration. Screen size and settings
 * go through services and return -1 or null, or do nothing, while it is null. Display properties
 * read the application context's resources on each call.
 */
using Android.Content.Res;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;

using I = Android.App.Application;
using MitaDex;

namespace A // Pelvedor
{
    /// <summary>
    /// All state is static, so there is one set of values per process, shared by every caller.
    /// </summary>
    internal static class AppEnvironment
    {
        /// <summary>
        /// Stays null until a caller assigns IsActive, so the getter can report true for the unset
        /// case.
        /// </summary>
        private static bool? isActive = null;
        /// <summary>
        /// -1 means the size has not been fetched yet; one services.Z call fills width and height
        /// together.
        /// </summary>
        private static int screenWidth = -1;
        private static int screenHeight = -1;

        /// <summary>
        /// Built by Initialize from a type found in the passed assembly; null before that or when
        /// creation failed.
        /// </summary>
        private static QWJ services = null;

        private static readonly char[] HexDigits = BWU.J(492418).ToCharArray();
        private static readonly byte[] LoopbackMask = new byte[] { 127, 0, 0 };
        private static readonly byte[] LinkLocalMask = new byte[] { 169, 254 };

        /// <summary>
        /// AppName, AppVersion and the folder properties have private setters and are filled by
        /// Initialize; properties with public setters may be overwritten by other code afterwards.
        /// </summary>
        internal static string AppName { get; private set; } = null;
        internal static string AppTitle { get; set; } = null;
        internal static Version AppVersion { get; private set; } = null;

        internal static string AppFolder { get; private set; } = null;
        internal static string DataFolder { get; private set; } = null;
        internal static string CacheFolder { get; private set; } = null;

        internal static string Platform { get; set; } = null;
        internal static string PlatformName { get; set; } = null;
        internal static string PlatformVersion { get; set; } = null;

        /// <summary>
        /// Holds the persisted GUID from settings, or the simulator's device key when the simulator
        /// branch completes.
        /// </summary>
        internal static string DeviceID { get; private set; } = null;
        internal static string BuildConfiguration { get; private set; } = null;
        internal static string DeviceName { get; set; } = null;
        internal static string PlatformOS { get; set; } = null;
        internal static string Language { get; set; } = null;
        internal static string Country { get; set; } = null;
        internal static string LocalIP { get; set; } = null;
        internal static string DeviceDisplayName { get; set; } = null;
        internal static string Model { get; set; } = null;

        /// <summary>
        /// Reads as true until a value has been assigned, then returns that value.
        /// </summary>
        internal static bool IsActive
        {
            get
            {
                if (isActive.HasValue)
                {
                    return isActive.Value;
                }
                return true;
            }
            set
            {
                isActive = value;
            }
        }

        internal static int ScreenWidth
        {
            get
            {
                // While services is null the field stays -1, and every later read tries the fetch
                // again. Reading ScreenHeight first also fills screenWidth, so this check then
                // skips the call.
                if (screenWidth == -1)
                {
                    if (services != null)
                    {
                        services.Z(out screenWidth, out screenHeight);
                    }
                }

                return screenWidth;
            }
        }


        internal static int ScreenHeight
        {
            get
            {
                // Same lazy fetch as ScreenWidth; either property triggers it for both dimensions.
                if (screenHeight == -1)
                {
                    if (services != null)
                    {
                        services.Z(out screenWidth, out screenHeight);
                    }
                }

                return screenHeight;
            }
        }


        internal static float Density
        {
            get
            {
                // Read from the current application context on every access, so a configuration
                // change is seen without any reset.
                return I.Context.Resources.DisplayMetrics.Density;
            }
        }


        internal static bool IsLandscape
        {
            get
            {
                // Compared against the current configuration each time, so the value follows
                // rotation.
                return
                    Orientation.Landscape ==
                    I.Context.Resources.Configuration.Orientation
                ;
            }
        }

        internal static int NavigationBarHeight
        {
            get
            {
                // https://stackoverflow.com/questions/26383926/xamarin-android-xml-checkbox-layout-height-is-different-based-on-virtual-navigat

                int resourceId = I.Context.Resources
                                .GetIdentifier(BWU.J(92735), BWU.J(92770), BWU.J(92781));

                // GetIdentifier returns 0 when no resource matches, so a device without that
                // dimension reports a height of 0.
                if (resourceId <= 0)
                {
                    return 0;
                }

                return
                    I.Context.Resources.GetDimensionPixelSize(resourceId);
            }
        }

        internal static void Initialize(Assembly assembly)
        {
            // application context factory method
            try
            {
                // GetType returns null for an unknown name, and the chained GetConstructor call
                // then throws; that, a missing parameterless constructor, or a failed cast to QWJ
                // all land in the catch.
                services =
                    (QWJ) assembly
                        .GetType(BWU.J(492031))
                        .GetConstructor(Type.EmptyTypes)
                        .Invoke(null)
                    ;
            }
            catch
            {
                // The failure is only written to the console; services stays null and Initialize
                // carries on with the remaining steps.
                Console.WriteLine(BWU.J(492042)) ;
            }




            // Passing true includes inherited attributes in the scan below.
            object[] attributes = assembly.GetCustomAttributes(true);

            int pos = assembly.FullName.IndexOf(BWU.J(492137)) + 8 ;
            // The version text is cut out of the assembly's display name rather than read from
            // GetName().Version.
            string ver = assembly.FullName.Substring(pos, assembly.FullName.IndexOf(' ', pos) - pos - 1) ;

            Version version = new Version(0, 0, 0, 0);
            // AppVersion is only assigned when parsing succeeds; otherwise it keeps its earlier
            // value.
            if (Version.TryParse(ver, out version))
            {
                AppVersion = version;
            }

            // When several attributes of the same type are present, the last one enumerated wins.
            foreach (object attribute in attributes)
            {
                if (attribute is AssemblyProductAttribute)
                {
                    AppName =
                        (attribute as AssemblyProductAttribute).Product;
                }
                if (attribute is AssemblyConfigurationAttribute)
                {
                    BuildConfiguration = (attribute as AssemblyConfigurationAttribute).Configuration;
                }
            }

            // A blank or whitespace-only product name counts as missing, and the simple assembly
            // name is used instead.
            if (string.IsNullOrEmpty((AppName ?? string.Empty).Trim()))
            {
                AppName = assembly.GetName().Name;
            }

            // After this line BuildConfiguration is never null; it is an empty string when the
            // attribute was absent.
            BuildConfiguration = (BuildConfiguration ?? string.Empty).Trim();

            AppTitle =
                string.Format(
                    BWU.J(492154),
                    AppName,
                    AppVersion.ToString(3)
                );

            // Both folders come straight from the services object built at the start of this
            // method.
            DataFolder = services.W;
            CacheFolder = services.D;
            // The platform string is a fixed prefix followed by the name of
            // Environment.OSVersion.Platform; the simulator branch may replace it later.
            Platform = BWU.J(154605) + Environment.OSVersion.Platform.ToString();
            PlatformVersion = Android.OS.Build.VERSION.Release;
            PlatformName = BWU.J(492171);
            Model =
                Android.OS.Build.Model;

            // The device ID is stored under one fixed key, so a valid value written on an earlier
            // start is reused.
            string deviceId = GetSetting(BWU.J(492186));
            Guid guid = Guid.Empty;
            // A missing value, or one that is not a GUID, is replaced by a new random GUID. A
            // non-empty old value is logged together with its replacement before the new one is
            // saved. When services is null, GetSetting returns null and SaveSetting does nothing,
            // so each start produces a fresh GUID.
            if (string.IsNullOrEmpty(deviceId) || !Guid.TryParse(deviceId, out guid))
            {
                string old = deviceId;
                deviceId = Guid.NewGuid().ToString();

                if (!string.IsNullOrEmpty(old))
                {
                    Console.WriteLine(
                        string.Format(
                            BWU.J(492221),
                            old,
                            deviceId
                        )
                    );
                }
                SaveSetting(BWU.J(492186), deviceId);
            }

            DeviceID = deviceId;
            // GetLocalIP returns an empty string when no address can be found.
            LocalIP = GetLocalIP();

            // settings Load
            LoadSettings();

            // In simulator mode the device identity comes from the simulator configuration instead
            // of the stored GUID.
            if (WP.IU.IU)
            {
                // simulator emulates the live server.

                string deviceKey = null, deviceName = null ;
                bool someKey = WP.IU.SimulatorConfiguration.TryGetValue(BWU.J(87026), out deviceKey) ;
                bool someName = WP.IU.SimulatorConfiguration.TryGetValue(BWU.J(228429), out deviceName);


                // Without a device key, the method logs through PET.O and returns early. DeviceID
                // and Platform keep the values set above, and DeviceDisplayName stays unset.
                if (string.IsNullOrEmpty(deviceKey))
                {
                    PET.O(BWU.J(492300));
                    return;
                }

                // A missing name falls back to a fixed text, and Platform is set to that same
                // text.
                DeviceDisplayName = deviceName ?? BWU.J(492377);
                DeviceID = deviceKey;
                Platform = BWU.J(492377);
                UCT.amv(Path.Combine(AppEnvironment.DataFolder, BWU.J(492396)));
            }
        }


        private static bool IsLoopbackOrLinkLocal(IPAddress address)
        {
            if (address == null)
            {
                return false;
            }

            byte[] bytes = address.GetAddressBytes();

            if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
            {
                return false;
            }

            return
                    MatchesMask(bytes, LoopbackMask)
                ||
                    MatchesMask(bytes, LinkLocalMask)
            ;
        }

        private static bool IsLoopbackOrLinkLocal(IPAddressInformation info)
        {
            if (info == null)
            {
                return false;
            }

            return
                IsLoopbackOrLinkLocal(info.Address);
        }

        private static bool IsPrivate(IPAddress address)
        {
            if (address == null)
            {
                return false;
            }
            byte[] bytes = address.GetAddressBytes();

            switch (bytes.Length)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    return false;
                case 4:
                    // 10.x.x.x/8
                    if (bytes[0] == 10)
                        return true;
                    // 192.168.x.x/16
                    if ((bytes[0] == 192) && (bytes[1] == 168))
                        return true;
                    // 172.16.x.x/12
                    if ((bytes[0] == 172) && ((bytes[1] & 0xf0) == 16))
                        return true;
                    return false;
                case 16:
                default:
                    int pos = bytes.Length - 4;
                    if ((pos > 4) && (bytes[pos - 4] == 255) && (bytes[pos - 3] == 255) && (bytes[pos - 2] == 255) && (bytes[pos - 1] == 255))
                    {
                        // 10.x.x.x/8
                        if (bytes[pos] == 10)
                            return true;
                        // 192.168.x.x/16
                        if ((bytes[pos] == 192) && (bytes[pos + 1] == 168))
                            return true;
                        // 172.16.x.x/12
                        if ((bytes[pos] == 172) && ((bytes[pos + 1] & 0xf0) == 16))
                            return true;
                        return false;
                    }
                    return false;
            }
        }



        private static bool IsPrivate(IPAddressInformation info)
        {
            if (info == null)
            {
                return false;
            }

            return
                IsPrivate(info.Address);
        }

        /// <summary>
        /// Convenience overload for callers that do not need the status value.
        /// </summary>
        internal static string GetLocalIP()
        {
            FSJ status;
            return
                AppEnvironment.GetLocalIP(out status);
        }

        internal static string GetLocalIP(out FSJ status)
        {
            // Status is assigned once before the lookup and is not changed on either outcome.
            status = FSJ.T;
            try
            {
                // Resolves this host's own name through DNS and keeps only the IPv4 results.
                IPAddress[] hostAddresses = Dns.GetHostAddresses(Dns.GetHostName());

                IPAddress[] addresses = hostAddresses.Where(
                                (IPAddress x) => IsIPv4(x)
                            ).ToArray()
                ;

                // Takes the first IPv4 address in the order DNS returned them. With no IPv4
                // result, indexing the empty array throws, the exception is caught, and the method
                // returns an empty string.
                IPAddress address =
                        addresses[0]
                ;


                return address.ToString();
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// bytes as hex text
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private static string ToHex(byte[] bytes)
        {
            StringBuilder hex = new StringBuilder();
            foreach (byte b in bytes)
            {
                var _ = hex.Append(HexDigits[(b >> 4) & 0xF]);
                _ = hex.Append(HexDigits[b & 0xF]);
            }
            return hex.ToString();
        }

        private static bool MatchesMask(byte[] address, byte[] mask)
        {
            if (address.Length < mask.Length)
                return false;

            for (int i = 0; i < mask.Length; i++)
            {
                if ((mask[i] & address[address.Length - i - 1]) != mask[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// host's first MAC
        /// </summary>
        /// <returns></returns>
        private static string GetHardwareAddress()
        {
            try
            {
                byte[] hardwareAddress = null;
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (
                            (!nic.Name.StartsWith(BWU.J(492415)))
                            &&
                            // real device connections = 6
                            ((hardwareAddress = nic.GetPhysicalAddress().GetAddressBytes()).Length == 6)
                            &&
                            (nic.GetIPProperties().UnicastAddresses.Where(x => IsRoutable(x)).Count() >= 1)

                    )
                    {
                        // hardware id
                        return ToHex(hardwareAddress);
                    }
                }
            }
            catch { }
            return null;
        }
















        #region settings
        /// <summary>
        /// Writes null for each key through SaveSetting; with no keys nothing is written.
        /// </summary>
        internal static void ClearSettings(params string[] keys)
        {
            foreach (string key in keys)
            {
                AppEnvironment.SaveSetting(key, (string)null);
            }
        }

        /// <summary>
        /// save guid to key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="guid"></param>
        internal static void SaveSetting(string key, Guid guid)
        {
            // Guid.ToString uses the hyphenated 36-character form, which Initialize's
            // Guid.TryParse check accepts.
            AppEnvironment.SaveSetting(key, guid.ToString());
        }

        /// <summary>
        /// save string to key.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        internal static void SaveSetting(string key, string value)
        {
            // When services is null, the write is dropped silently.
            if (services != null)
            {
                services.U(key, value);
            }
        }

        /// <summary>
        /// save int to key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        internal static void SaveSetting(string key, int value)
        {
            // The int is stored as its current-culture ToString text.
            AppEnvironment.SaveSetting(key, value.ToString());
        }

        /// <summary>
        /// save boolean to key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        internal static void SaveSetting(string key, bool value)
        {
            // bool.ToString writes "True" or "False".
            AppEnvironment.SaveSetting(key, value.ToString());
        }


        internal static string GetSetting(
                        string key,
                        string defValue
                    )
        {
            // When services is null this returns null, not defValue.
            return
                services != null
                    ? services.C(key, defValue)
                    : null
            ;
        }

        /// <summary>
        /// The default is passed to the store as text, so the stored value and the default both go
        /// through the same Global.DBBool conversion.
        /// </summary>
        internal static bool GetBoolSetting(string key, bool bDefault)
        {
            return
                Global.DBBool(AppEnvironment.GetSetting(key, bDefault.ToString()));
        }


        internal static string GetSetting(string key)
        {
            // Returns null when services is null; otherwise the store decides the result for an
            // absent key.
            return
                services != null
                    ? services.C(key)
                    : null
            ;
        }

        internal static void LoadSettings()
        {
            if (services != null)
            {
                // Initialize calls this after the device ID step; without services it does
                // nothing.
                services.T();
            }
        }


        /// <summary>
        /// Has no body, so calling it changes nothing.
        /// </summary>
        internal static void Refresh()
        {
        }

        private static bool IsIPv4(IPAddress address)
        {
            // Only IPv4 counts; IPv6 and any other family return false. GetLocalIP uses this to
            // filter DNS results.
            return (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
        }
        private static bool IsRoutable(UnicastIPAddressInformation info)
        {
            byte[] bytes = info.Address.GetAddressBytes();

            if ((info.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6))
            {
                return false;
            }
            return
            (!MatchesMask(bytes, LoopbackMask)) && (!MatchesMask(bytes, LinkLocalMask));
        }

        #endregion
    }
}
