/*
 * Holds application, device, platform and screen facts in static fields that InitializeLibrary
 * fills once and static properties expose afterwards. InitializeLibrary creates the YOL platform
 * library by reflection, fills version, name, folders and platform data, loads or creates a
 * persisted device GUID and initializes storage before applying hosted-simulator overrides. The
 * key/value helpers and screen-size getters delegate to that library and do nothing, or return
 * null or -1, while it is null, so they rely on InitializeLibrary having run. The IP helpers
 * classify addresses by byte patterns.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Net.NetworkInformation;

namespace A
{
    internal static class MOL
    {
		#region Members

		private static string appName;		// AppName
        private static string appTitle;    // AppTitle
		private static Version appVersion;       // AppVersion
		private static string appFolder;        // AppFolder
		private static string dataFolder;        // DataFolder
		private static string cacheFolder;        // CacheFolder
		private static string platform;        // Platform
		private static string platformName;        // PlatformName
		private static string platformVersion;        // PlatformVersion
		private static string deviceId;        // DeviceID
		private static string buildConfiguration;        // BuildConfiguration
		private static string deviceName;        // DeviceName
		private static string platformOS;        // PlatformOS
		private static string language;        // Language
		private static string country;        // Country
		private static string localIP;        // LocalIP
		private static string deviceDisplayName;        // DeviceDisplayName
		private static string model;       // Model
		/// <summary>
		/// Null until assigned; IsSimulator reads it as true while unset.
		/// </summary>
		private static Nullable<bool> isSimulator;
		// Screen Information
		private static Int32 screenWidth;
		private static Int32 screenHeight;
		// Other
		private static YOL platformLibrary;
		/// <summary>
		/// Lookup table indexed by a 4-bit value from 0 to 15 in ToHexString.
		/// </summary>
		private static readonly char[] hexDigits;
		private static readonly Byte[] uniqueLocalMask;
		/// <summary>
		/// Patterns for CheckMask: an address byte matches when it has every bit of the mask byte
		/// set, so a zero mask byte matches anything.
		/// </summary>
		private static readonly Byte[] loopbackMask;
		private static readonly Byte[] linkLocalMask;

		#endregion


		#region Constructors

		static MOL()
        {
			platformLibrary = null;
			// -1 is the sentinel that makes ScreenWidth and ScreenHeight query the platform
			// library on first read.
			screenWidth = -1;
			screenHeight = -1;
			hexDigits = OJK.N(122211).ToCharArray();
			uniqueLocalMask = new Byte[] { 0xFC, 0x00 };
			loopbackMask = new Byte[] { 0x7F, 0x00, 0x00 };
			linkLocalMask = new Byte[] { 0xA9, 0xFE };
        }

		#endregion


		#region Properties

		// Application Information
		internal static String AppName
		{
			get { return MOL.appName; }
			private set { MOL.appName = value; }
		}

		internal static String AppTitle
		{
			get { return MOL.appTitle; }
			set { MOL.appTitle = value; }
		}

		internal static Version AppVersion
		{
			get { return MOL.appVersion; }
			private set { MOL.appVersion = value; }
		}

		internal static String AppFolder
		{
			get { return MOL.appFolder; }
			private set { MOL.appFolder = value; }
		}

        internal static String DataFolder
        {
			get { return MOL.dataFolder; }
			private set { MOL.dataFolder = value; }
        }

        internal static String CacheFolder
        {
			get { return MOL.cacheFolder; }
			private set { MOL.cacheFolder = value; }
        }

        // System Platform Information
        internal static String Platform
        {
			get { return MOL.platform; }
			set { MOL.platform = value; }
        }

        internal static String PlatformName
        {
			get { return MOL.platformName; }
			set { MOL.platformName = value; }
        }

        internal static String PlatformVersion
        {
			get { return MOL.platformVersion; }
			set { MOL.platformVersion = value; }
        }

        // Device Information
        internal static String DeviceID
        {
			get { return MOL.deviceId; }
			private set { MOL.deviceId = value; }
        }

        internal static String BuildConfiguration
        {
			get { return MOL.buildConfiguration; }
			private set { MOL.buildConfiguration = value; }
        }

        internal static String DeviceName
        {
			get { return MOL.deviceName; }
			set { MOL.deviceName = value; }
        }

        internal static String PlatformOS
        {
			get { return MOL.platformOS; }
			set { MOL.platformOS = value; }
        }

        internal static String Language
        {
			get { return MOL.language; }
			set { MOL.language = value; }
        }

        internal static String Country
        {
			get { return MOL.country; }
			set { MOL.country = value; }
        }

        internal static String LocalIP
        {
			get { return MOL.localIP; }
			set { MOL.localIP = value; }
        }

        internal static String DeviceDisplayName
        {
			get { return MOL.deviceDisplayName; }
			set { MOL.deviceDisplayName = value; }
        }

        internal static String Model
        {
			get { return MOL.model; }
			set { MOL.model = value; }
        }

        internal static bool IsSimulator
        {
            // Unset reads as true, so the device counts as a simulator until something assigns
            // false.
            get { return isSimulator != null ? isSimulator.Value : true; }
			set { MOL.isSimulator = value; }
        }

        // Screen Information
        internal static int ScreenWidth
        {
			get
			{
				// One D call fills both dimensions. Without a platform library the field stays -1
				// and the query repeats on each read; a library reporting 0, as XOL does, caches
				// 0.
				if (screenWidth == -1)
				{
                    if (platformLibrary != null) platformLibrary.D(out screenWidth, out screenHeight);
                }
				return screenWidth;
			}
        }

        internal static int ScreenHeight
        {
			get
			{
				if (screenHeight == -1)
				{
                    if (platformLibrary != null) platformLibrary.D(out screenWidth, out screenHeight);
                }
				return screenHeight;
			}
        }

        internal static float ScreenScale
        {
            get { return Android.App.Application.Context.Resources.DisplayMetrics.Density; }
        }

		internal static Boolean ScreenLandscape
		{
            get { return Android.App.Application.Context.Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape; }
		}

		internal static Int32 ScreenNotchSize
		{
			get
			{
                // GetIdentifier returns 0 when no matching dimension resource exists, which the
                // check below maps to a notch size of 0.
                var resourceId = Android.App.Application.Context.Resources.GetIdentifier(OJK.N(19946), OJK.N(19981), OJK.N(19992));
				if (resourceId <= 0)
				{
					// Resource identification failed.
					return 0;
				}
                return Android.App.Application.Context.Resources.GetDimensionPixelSize(resourceId);
			}
		}

		#endregion


		#region Methods

		internal static void InitializeLibrary(System.Reflection.Assembly assembly)
        {
			try
			{
				// Initialize underlying platform library.
				platformLibrary = (YOL)assembly.GetType(OJK.N(121803)).GetConstructor(Type.EmptyTypes).Invoke(null);
			}
			catch
			{
				Console.WriteLine(OJK.N(121812));
			}
            var attributes = assembly.GetCustomAttributes(true);
			// Version text starts 8 characters after the marker from OJK.N(121907) and ends one
			// character before the next space. If TryParse fails, AppVersion keeps its previous
			// value.
			var index = assembly.FullName.IndexOf(OJK.N(121907)) + 8;
			var versionRaw = assembly.FullName.Substring(index, assembly.FullName.IndexOf(' ', index) - index - 1);
            Version appVersion = new Version(0, 0, 0, 0);
			if (Version.TryParse(versionRaw, out appVersion))
			{
				AppVersion = appVersion;
			}
            // If several product or configuration attributes exist, the last one seen wins.
            foreach (var attribute in attributes)
            {
				if (attribute is System.Reflection.AssemblyProductAttribute)
					AppName = (attribute as System.Reflection.AssemblyProductAttribute).Product;
				if (attribute is System.Reflection.AssemblyConfigurationAttribute)
					BuildConfiguration = (attribute as System.Reflection.AssemblyConfigurationAttribute).Configuration;
			}
			// Application Name Extra
			if (String.IsNullOrEmpty((AppName ?? String.Empty).Trim()))
			{
				// Fallback to assembly name if no name is specified using attribute.
                AppName = assembly.GetName().Name;
            }
			// Build Configuration Extra
			BuildConfiguration = (BuildConfiguration ?? String.Empty).Trim();
            AppTitle = String.Format(OJK.N(121924), AppName, AppVersion.ToString(3));
            // Data and cache folders come from the library's Y and X properties.
            DataFolder = platformLibrary.Y;
            CacheFolder = platformLibrary.X;
			Platform = OJK.N(59053) + Environment.OSVersion.Platform;
			PlatformVersion = Android.OS.Build.VERSION.Release;
			PlatformName = OJK.N(121941);
			Model = Android.OS.Build.Model;
			// Get stored device identification code.
			var deviceID = GetValue(OJK.N(121956));
			Guid deviceGuid = Guid.Empty;
			// A stored ID is kept only when it parses as a GUID; an empty or malformed value is
			// replaced by a new GUID, logged with the old value when there was one, and written
			// back so later launches reuse it.
			if (String.IsNullOrEmpty(deviceID) || !Guid.TryParse(deviceID, out deviceGuid))
            {
				string oldDeviceID = deviceID;
				deviceID = Guid.NewGuid().ToString();
				if (!String.IsNullOrEmpty(oldDeviceID))
					Console.WriteLine(String.Format(OJK.N(121991), oldDeviceID, deviceID));
                // Store device identification code.
                SetValue(OJK.N(121956), deviceID);
			}
            DeviceID = deviceID;
            LocalIP = GetLocalIP();
			// Initialize virtual storage.
			InitializeStorage();

			// Simulated Device Configuration
			if (global::Pelvedor.RuntimeBase.Base.IsHosted)
            {
				// When hosted, the simulator configuration supplies the device identity, replacing
				// the values computed above.
				String simDeviceID;
				String simDeviceName;
				bool simDeviceIDParsed = global::Pelvedor.RuntimeBase.Base.SimulatorConfiguration.TryGetValue(OJK.N(101846), out simDeviceID);
				bool simDeviceNameParsed = global::Pelvedor.RuntimeBase.Base.SimulatorConfiguration.TryGetValue(OJK.N(122070), out simDeviceName);
				// Without a simulator device ID, YK.U is called and the method returns, leaving
				// the stored device ID and the platform values in place.
				if (String.IsNullOrEmpty(simDeviceID))
				{
					YK.U(OJK.N(122093));
					return;
				}
				DeviceDisplayName = simDeviceName ?? OJK.N(122170);
				DeviceID = simDeviceID;
				Platform = OJK.N(122170);
				// Removes a file under DataFolder if it exists, after the simulator identity has
				// been applied.
				Pelvedor.FileManager.DeleteWhenExists(Path.Combine(DataFolder, OJK.N(122189)));
            }
		}

		private static bool IsLocalIp(System.Net.IPAddress address)
		{
			if (address == null) return false;

			byte[] addressBytes = address.GetAddressBytes();
			// only IPv4 is connected in this style
			if (address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6) return false;

			if (MOL.CheckMask(addressBytes, MOL.loopbackMask)) return true;
			// 169.254.x.x (link-local addesses(only one network segment))
			if (MOL.CheckMask(addressBytes, MOL.linkLocalMask)) return true;
			return false;
		}

		private static bool IsLinkLocalIp(System.Net.NetworkInformation.IPAddressInformation address)
		{
			if (address == null) return false;
			return IsLocalIp(address.Address);
		}

		private static bool IsPrivateIp(System.Net.IPAddress address)
		{
			if (address == null) return false;

			byte[] addressBytes = address.GetAddressBytes();
			int addressLength = addressBytes.Length;

			// Four bytes: 10.x, 192.168.x and 172.16 to 172.31, since (b & 0xF0) == 16 holds for
			// 16..31, e.g. 20 & 0xF0 = 16. Sixteen bytes: NETWORKSEGMENT_INDEX is 12, bytes 8 to
			// 11 must all be 255, then bytes 12 and 13 get the same test. Other lengths give
			// false.
			switch (addressLength)
			{
				case 4:
					// Private network address?
					if (addressBytes[0] == 10 || (addressBytes[0] == 192 && addressBytes[1] == 168) || (addressBytes[0] == 172 && (addressBytes[1] & 0xF0) == 16))
						return true;
					return false;
				case 16:
					int NETWORKSEGMENT_INDEX = addressLength - 4;
					if (NETWORKSEGMENT_INDEX > 4 && addressBytes[NETWORKSEGMENT_INDEX - 4] == 255 &&
						addressBytes[NETWORKSEGMENT_INDEX - 3] == 255 && addressBytes[NETWORKSEGMENT_INDEX - 2] == 255 &&
						addressBytes[NETWORKSEGMENT_INDEX - 1] == 255)
					{
						if (addressBytes[NETWORKSEGMENT_INDEX] == 10 || (addressBytes[NETWORKSEGMENT_INDEX] == 192 && addressBytes[NETWORKSEGMENT_INDEX + 1] == 168) || (addressBytes[NETWORKSEGMENT_INDEX] == 172 && (addressBytes[NETWORKSEGMENT_INDEX + 1] & 0xF0) == 16))
							return true;
						return false;
					}
					return false;
			}
			return false;
		}

		private static bool IsPrivateIp(System.Net.NetworkInformation.IPAddressInformation address)
		{
			if (address == null) return false;
			return IsPrivateIp(address.Address);
		}

        internal static string GetLocalIP()
        {
			global::Pelvedor.NetworkType iface;
			return GetLocalIP(out iface);
		}

		/// <summary>
		/// Returns the first IPv4 address resolved for the host name; when there is none, indexing
		/// [0] throws and the catch turns that, like any DNS failure, into an empty string.
		/// </summary>
		internal static string GetLocalIP(out global::Pelvedor.NetworkType iface)
		{
			string hostAddress = string.Empty;
			// iface is always NetworkType.Unknown, whether or not an address is found.
			iface = global::Pelvedor.NetworkType.Unknown;
			try
			{
				var localIPs = Dns.GetHostAddresses(Dns.GetHostName());
				return localIPs.ToArray().Where((el) => el.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).ToArray()[0].ToString();
			}
			catch
			{
				return String.Empty;
			}
		}

		/// <summary>
		/// Each byte becomes two characters, high nibble first: 0x3A gives hexDigits[3] then
		/// hexDigits[10].
		/// </summary>
		private static String ToHexString(Byte[] bytes)
        {
            StringBuilder builder = new StringBuilder();
			for (int i = 0; i < bytes.Length; i++)
            {
                builder.Append(hexDigits[(bytes[i] >> 4) & 15]);
                builder.Append(hexDigits[bytes[i] & 15]);
            }
            return builder.ToString();
        }

		private static Boolean CheckMask(Byte[] address, Byte[] mask)
		{
			// An address shorter than the mask never matches; only the first mask.Length bytes are
			// compared, so a 4-byte address is tested on its leading 2 or 3 bytes.
			if (address.Length < mask.Length)
				return false;
			for (int i = 0; i < mask.Length; i++)
			{
				var range = mask[i] & address[i];
				if (range != mask[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the hex form of the first 6-byte physical address whose interface name doesn't
		/// start with OJK.N(122208) and that has at least one non-IPv6 unicast address outside the
		/// loopback and link-local masks. No such interface, or any exception, gives null.
		/// </summary>
		private static string GetMacAddress()
		{
			try
			{
				byte[] macAddress = null;
				var networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
				foreach (NetworkInterface networkInterface in networkInterfaces)
				{
					if (networkInterface.Name.StartsWith(OJK.N(122208)))
						continue;
					var physicalAddress = networkInterface.GetPhysicalAddress();
					macAddress = physicalAddress.GetAddressBytes();
					if (macAddress.Length == 6)
					{
						var addressInformation = networkInterface.GetIPProperties();
						var addresses = addressInformation.UnicastAddresses.Where(x => x.Address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6 && !IsLocalIp(x.Address));
						var numAddresses = addresses.Count();
						if (numAddresses >= 1)
						{
							var addy = ToHexString(macAddress);
							return addy;
						}
					}
				}
			}
			catch
			{
			}
			return null;
		}

		#endregion


		#region Static Methods
		/// <summary>
		/// Each key is overwritten with null through the String overload of SetValue; an empty
		/// array does nothing.
		/// </summary>
		internal static void ClearValues(params String[] keys)
        {
            for (int i = 0; i < keys.Length; i++)
            {
                SetValue(keys[i], null);
            }
        }

		/// <summary>
		/// Every SetValue overload stores the value's string form through the library's J method
		/// and does nothing when no library was loaded.
		/// </summary>
		internal static void SetValue(string key, Guid value)
        {
            if (platformLibrary != null) platformLibrary.J(key, value.ToString());
        }

		internal static void SetValue(String key, String value)
        {
            if (platformLibrary != null) platformLibrary.J(key, value);
        }

		internal static void SetValue(String key, Int32 value)
        {
            if (platformLibrary != null) platformLibrary.J(key, value.ToString());
        }

		internal static void SetValue(String key, bool value)
        {
            if (platformLibrary != null) platformLibrary.J(key, value.ToString());
        }

		/// <summary>
		/// Without a library this returns null, not defaultValue.
		/// </summary>
		internal static String GetValue(String key, String defaultValue)
        {
            if (platformLibrary != null) return platformLibrary.I(key, defaultValue);
			return null;
        }

		/// <summary>
		/// The default is passed as the text of defaultValue.ToString() so the library can return
		/// it for a missing key; DBBool converts the resulting string.
		/// </summary>
		internal static bool GetBoolean(String key, bool defaultValue)
        {
			return global::MitaDex.Global.DBBool(GetValue(key, defaultValue.ToString()));
        }

		internal static String GetValue(String key)
        {
            if (platformLibrary != null) return platformLibrary.I(key);
            return null;
        }

		/// <summary>
		/// A no-op without a library; InitializeLibrary calls it once the device ID is settled.
		/// </summary>
		internal static void InitializeStorage()
        {
            if (platformLibrary != null) platformLibrary.T();
        }

		internal static void Shutdown()
        {
        }
		#endregion
	}
}
