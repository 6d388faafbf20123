/*
 * Collects application and device facts into static properties for an Android build. Initialize
 * must run first: it loads a SystemInfoProvider from the executable by reflection, reads version,
 * product and configuration from the assembly, takes folders from that provider and platform data
 * from Android, and keeps a persistent device GUID in the provider's settings. The settings and
 * screen-size members all go through the same provider and do nothing or return null without it.
 * Screen density, orientation and status bar height read the Android application context directly
 * on each call, and the IP helpers classify addresses by their bytes.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Reflection;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using MitaDex;
using static Pelvedor.RuntimeBase;

namespace Pelvedor
{
	internal static partial class SystemInfo
	{
		private static bool? _usesMetricSystem
			= null;
		private static int _screenWidth
			= -1;
		private static int _screenHeight
			= -1;
		private static ISystemInfoProvider isip
			= null;

		internal static string AppName
		{
			get;
			private set;
		}

		internal static string AppTitle
		{
			get;
			set;
		}

		internal static Version AppVersion
		{
			get;
			private set;
		}
		internal static string AppFolder
		{
			get;
			private set;
		}

		internal static string DataFolder
		{
			get;
			private set;
		}

		internal static string CacheFolder
		{
			get;
			private set;
		}

		internal static string Platform
		{
			get;
			set;
		}

		internal static string PlatformName
		{
			get;
			set;
		}

		internal static string PlatformVersion
		{
			get;
			set;
		}

		internal static string DeviceID
		{
			get;
			private set;
		}

		internal static string BuildConfiguration
		{
			get;
			private set;
		}

		internal static string DeviceName
		{
			get;
			set;
		}

		internal static string PlatformOS
		{
			get;
			set;
		}

		internal static string Language
		{
			get;
			set;
		}

		internal static string Country
		{
			get;
			set;
		}

		internal static string LocalIP
		{
			get;
			set;
		}

		internal static string DeviceDisplayName
		{
			get;
			set;
		}

		internal static string Model
		{
			get;
			set;
		}

		internal static bool UsesMetricSystem
		{
			get
			{
				// Defaults to true until a value is set.
				return !_usesMetricSystem.HasValue || _usesMetricSystem.Value;
			}
			set
			{
				_usesMetricSystem = value;
			}
		}

		internal static int ScreenWidth
		{
			get
			{
				// Both sizes are filled by one provider call and cached; they stay -1 while no
				// provider is loaded.
				if( -1 == _screenWidth && null != isip )
				{
					isip.ScreenResolution( out _screenWidth, out _screenHeight );
				}
				return _screenWidth;
			}
		}

		internal static int ScreenHeight
		{
			get
			{
				if( -1 == _screenHeight && null != isip )
				{
					isip.ScreenResolution( out _screenWidth, out _screenHeight );
				}
				return _screenHeight;
			}
		}


		internal static float ScreenDensity
		{
			get
			{
				return global::Android.App.Application.Context.Resources.DisplayMetrics.Density;
			}
		}

		internal static bool IsLandscape
		{
			get
			{
				return global::Android.App.Application.Context.Resources.Configuration.Orientation ==
					global::Android.Content.Res.Orientation.Landscape;
			}
		}

		internal static int StatusbarHeight
		{
			get
			{
				// Looks up the platform's status bar dimension resource; returns 0 when the id is
				// not found.
				int i = global::Android.App.Application.Context.Resources.GetIdentifier( "status_bar_height", "dimen", "android" );
				if( i <= 0 ) return 0;
				return global::Android.App.Application.Context.Resources.GetDimensionPixelSize( i );
			}
		}


		internal static void Initialize( Assembly exe )
		{
			try
			{
				// A missing type or parameterless constructor is caught and leaves isip null.
				isip = (ISystemInfoProvider)exe.GetType( "Pelvedor.SystemInfoProvider" )
					.GetConstructor( Type.EmptyTypes ).Invoke( null );
			}
			catch
			{
				Console.WriteLine( "Pelvedor.SystemInfoProvider is NOT available!" );
			}
			object[] asmAttributes = exe.GetCustomAttributes( true );
			var versionPosition = exe.FullName.IndexOf( "Version=" ) + 8;
			var versionString = exe.FullName.Substring( versionPosition, exe.FullName.IndexOf( ' ', versionPosition ) - versionPosition - 1 );
			Version versionStringAsVersion = new Version( 0, 0, 0, 0 );
			if( Version.TryParse( versionString, out versionStringAsVersion ) )
			{
				AppVersion = versionStringAsVersion;
			};
			foreach( var attribute in asmAttributes )
			{
				if( attribute is AssemblyProductAttribute )
				{
					AppName = ( attribute as AssemblyProductAttribute ).Product;
					continue;
				}
				if( attribute is AssemblyConfigurationAttribute )
				{
					BuildConfiguration = ( attribute as AssemblyConfigurationAttribute ).Configuration;
					continue;
				}
			}	// foreach
			// An empty or blank product attribute falls back to the assembly's simple name.
			if( string.IsNullOrEmpty( ( AppName ?? string.Empty ).Trim() ) )
			{
				AppName = exe.GetName().Name;
			}
			BuildConfiguration = ( BuildConfiguration ?? string.Empty ).Trim();
			AppTitle = string.Format( "{0} v{1}", AppName, AppVersion.ToString( 3 ) );

			DataFolder = isip.DataFolder;
			CacheFolder = isip.CacheFolder;
			Platform = "Android " + global::System.Environment.OSVersion.Platform.ToString();
			PlatformVersion = global::Android.OS.Build.VERSION.Release.ToString();
			PlatformName = "Android";
			Model = global::Android.OS.Build.Model;

			// The device id is a GUID kept in settings. A missing or unparsable value is replaced
			// by a new GUID, the change is logged when an old value existed, and the new value is
			// saved so later starts reuse it.
			string code = LoadSetting( "pelvedor.device" );
			var deviceidguid = Guid.Empty;
			if( string.IsNullOrEmpty( code ) || !Guid.TryParse( code, out deviceidguid ) )
			{
				var invalidcode = code;
				code = Guid.NewGuid().ToString();
				if( !string.IsNullOrEmpty( invalidcode ) )
				{
					Console.WriteLine( string.Format( "Devicecode changed from '{0}' to '{1}'.", invalidcode, code ) );
				}
				SaveSetting( "pelvedor.device", code );
			}
			DeviceID = code;

			LocalIP = GetLocalIP();
			Startup();
			// In a hosted run, the simulator configuration overrides the device id and display
			// name. Without a deviceid the method returns early, keeping the stored GUID and the
			// Android platform strings.
			if( Base.IsHosted )
			{
				string deviceid = null;
				string displayname = null;
				Base.SimulatorConfiguration.TryGetValue( "deviceid", out deviceid );
				Base.SimulatorConfiguration.TryGetValue( "displayname", out displayname );
				if( string.IsNullOrEmpty( deviceid ) )
				{
					Log.Warning( "Hosted app MUST have a valid deviceid." );
					return;
				}
				DeviceDisplayName = displayname ?? "Simulated";
				DeviceID = deviceid;
				Platform = "Simulated";
				FileManager.DeleteWhenExists( Path.Combine( DataFolder, "host.info" ) );
			}
		}

		#region Device Info

		private static char[] hex
			= "0123456789ABCDEF".ToCharArray();
		private static byte[] LOCALSITE
			= new byte[] { 252, 0 };    // fec0::
		private static byte[] LOCALHOST
			= new byte[] { 127, 0, 0 }; // 127.0.0.*
		private static byte[] LOCALNET
			= new byte[] { 169, 254 };  // 169.254.*.*


		/// <summary>
		/// Only IPv4 addresses can count as local; IPv6 always returns false. Both masks go through
		/// InIpMask.
		/// </summary>
		private static bool IsLocal( System.Net.IPAddress ip )
		{
			if( null == ip ) return false;
			byte[] value = ip.GetAddressBytes();
			if( ip.AddressFamily == AddressFamily.InterNetworkV6 )
			{
				return false; // DNS.GetHostAddress may return IPv6-Addresses
			}
			return InIpMask( value, LOCALHOST ) || InIpMask( value, LOCALNET );
		}

		private static bool IsLocal( System.Net.NetworkInformation.IPAddressInformation ip )
		{
			if( null == ip ) return false;
			return IsLocal( ip.Address );
		}

		private static bool IsLan( System.Net.IPAddress ip )
		{
			if( null == ip ) return false;
			byte[] value = ip.GetAddressBytes();
			// Four-byte addresses are tested against 10.x, 192.168.x and 172.16 to 172.31. The
			// high-nibble test on the second byte accepts 16 to 31, e.g. for 172.20 it gives 20 &
			// 0xF0 = 16. Lengths other than 4 or 16 return false.
			if( value.Length == 16 )
			{
				// only possible if ((value[0] == 0) && ((value[1] == 0)))
				// it is pure IPv6
			}
			else if( value.Length == 4 )
			{
				// pure IPv4-Address
				// 10.* or
				// 192.168.*
				// 172.16.0.0 to 172.31.*
				if( value[0] == 10 ||
					( value[0] == 192 && value[1] == 168 ) ||
					( value[0] == 172 && ( value[1] & 0xF0 ) == 16 ) )
					return true;
			}
			else
				return false;
			// For 16-byte addresses start is 12, so bytes 8 to 11 must all be 0xFF before the last
			// four bytes are tested against the same private ranges.
			int start = value.Length - 4;
			if( start > 4 &&
				value[start - 4] == 0xFF && value[start - 3] == 0xFF &&
				value[start - 2] == 0xFF && value[start - 1] == 0xFF )
			{	// MAPPED IPv4-Address
				// 10.* or
				// 192.168.*
				// 172.16.0.0 to 172.31.*
				if( value[start] == 10 ||
					( value[start] == 192 && value[start + 1] == 168 ) ||
					( value[start] == 172 && ( value[start + 1] & 0xF0 ) == 16 ) )
					return true;
			}
			return false;
		}

		private static bool IsLan( System.Net.NetworkInformation.IPAddressInformation ip )
		{
			if( null == ip ) return false;
			return IsLan( ip.Address );
		}

		internal static string GetLocalIP()
		{
			NetworkType type;
			return GetLocalIP( out type );
		}

		/// <summary>
		/// type is always left as Unknown. Returns the first IPv4 address resolved for the host
		/// name. When there is no IPv4 result the indexing throws, and that or any DNS failure
		/// yields an empty string.
		/// </summary>
		internal static string GetLocalIP( out NetworkType type )
		{
			var result = string.Empty;
			type = NetworkType.Unknown;
			try
			{
				return Dns.GetHostAddresses( Dns.GetHostName() ).Where( a => a.AddressFamily == AddressFamily.InterNetwork )
						.ToArray()[0]
						.ToString();
			}
			catch
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Two uppercase hex digits per byte, high nibble first: 0x3A becomes "3A".
		/// </summary>
		private static string ToHex( byte[] value )
		{
			StringBuilder result = new StringBuilder();
			foreach( byte by in value )
			{
				result.Append( hex[( by >> 4 ) & 0xf] );
				result.Append( hex[( by ) & 0xf] );
			}
			return result.ToString();
		}

		/// <summary>
		/// Compares mask bytes with the value read from its end backwards: every bit set in mask[i]
		/// must also be set in value[value.Length - 1 - i]. A value shorter than the mask never
		/// matches.
		/// </summary>
		private static bool InIpMask( byte[] value, byte[] mask )
		{
			if( value.Length < mask.Length )
				return false;
			for( int i = 0; i < mask.Length; i++ )
				if( ( mask[i] & value[value.Length - i - 1] ) != mask[i] )
					return false;
			return true;
		}


		/// <summary>
		/// Returns, as hex, the physical address of the first interface that meets three
		/// conditions: its name does not start with "v", its physical address has six bytes, and it
		/// has an IPv4 unicast address outside both masks. Returns null when none qualifies or
		/// enumeration throws.
		/// </summary>
		private static string GetDeviceID()
		{
			try
			{
				byte[] bytes = null;
				foreach( NetworkInterface neti in NetworkInterface.GetAllNetworkInterfaces() )
				{
					if( neti.Name.StartsWith( "v" ) ) continue;
					bytes = neti.GetPhysicalAddress().GetAddressBytes();
					if( bytes.Length != 6 ) continue;
					if( neti.GetIPProperties().UnicastAddresses.Where( ip =>
					{
						byte[] ipb = ip.Address.GetAddressBytes();
                        if( ip.Address.AddressFamily == AddressFamily.InterNetworkV6 )
						{
							return false;
						}
						return !InIpMask( ipb, LOCALHOST ) && !InIpMask( ipb, LOCALNET );
					} ).Count() >= 1 )
						return ToHex( bytes );
				}
			}
			catch { }
			return null;
		}

		/// <summary>
		/// Clearing means saving null under each key.
		/// </summary>
		internal static void ClearSetting( params string[] keys )
		{
			foreach( string key in keys )
				SaveSetting( key, null );
		}

		internal static void SaveSetting( string name, Guid value )
		{
			if( null != isip )
				isip.SaveSetting( name, value.ToString() );
		}

		internal static void SaveSetting( string name, string value )
		{
			if( null != isip )
				isip.SaveSetting( name, value );
		}

		internal static void SaveSetting( string name, int value )
		{
			if( null != isip )
				isip.SaveSetting( name, value.ToString() );
		}

		internal static void SaveSetting( string name, bool value )
		{
			if( null != isip )
				isip.SaveSetting( name, value.ToString() );
		}

		/// <summary>
		/// Without a provider this returns null, not defaultValue.
		/// </summary>
		internal static string LoadSetting( string name, string defaultValue )
		{
			if( null != isip )
				return isip.LoadSetting( name, defaultValue );
			return null;
		}

		/// <summary>
		/// The default is passed as its string form, and the text result is converted by
		/// Global.DBBool.
		/// </summary>
		internal static bool LoadSetting( string name, bool defaultValue )
		{
			return Global.DBBool( LoadSetting( name, defaultValue.ToString() ) );
		}

		internal static string LoadSetting( string name )
		{
			if( null != isip )
				return isip.LoadSetting( name );
			return null;
		}

		internal static void Startup()
		{
			if( null != isip ) isip.Startup();
		}

		internal static void Shutdown()
		{

		}

		#endregion
	}
}
