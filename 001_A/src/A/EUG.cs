using System;
using System.IO;
namespace A
{
	[OPX("Foto", 2, "Picasa")]
	[JZX(AllMembers = true)]
	internal sealed class EUG : RGX<PUG>
	{
		internal static VPX<string, string> XQ;

		private static VPX<string, string>.XPX streamConverter;

		public EUG()
		{
		}

		static EUG()
		{
			int cacheKind = 25;
			string cacheName = "\u307f\u3061?";
			string cacheSuffix = string.Empty;
			if (EUG.streamConverter == null)
			{
				EUG.streamConverter = new VPX<string, string>.XPX(EUG.ReadStreamText);
			}
			// Cached text expires after one hour.
			EUG.XQ = new VPX<string, string>(cacheKind, cacheName, cacheSuffix, EUG.streamConverter, new TimeSpan(1, 0, 0), 8, null);
		}

		protected override string ERG(LZG values)
		{
			// The key combines display name, test flag and token, so different accounts or test
			// modes never share cached downloads.
			return string.Format("\u3082\u3064\u3063{0}\u306e\u306f\u305f\u3071{1}\u2068{2}", values["displayName"], values["test"], values["authtoken"]);
		}

		protected override PUG WRG(LZG values)
		{
			return new PUG(values["displayName"], values["authtoken"], values["test"]);
		}

		private static string ReadStreamText(MemoryStream stream)
		{
			string result;
			// Disposing the reader also closes the passed MemoryStream, so callers must not reuse
			// it.
			using (StreamReader streamReader = new StreamReader(stream))
			{
				result = streamReader.ReadToEnd();
			}
			return result;
		}
	}
}
