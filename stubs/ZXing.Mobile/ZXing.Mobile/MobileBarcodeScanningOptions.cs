// Stand-in for ZXing.Net.Mobile's ZXing.Mobile.MobileBarcodeScanningOptions: which barcode formats the camera scanner
// looks for, and whether it tries harder (slower, finds more).
using System.Collections.Generic;

namespace ZXing.Mobile
{
	public partial class MobileBarcodeScanningOptions
	{
		public MobileBarcodeScanningOptions()
		{
			PossibleFormats = new List<BarcodeFormat>();
		}

		// A new set of options each time, with no formats named (all of them) and TryHarder unset.
		public static MobileBarcodeScanningOptions Default
		{
			get { return new MobileBarcodeScanningOptions(); }
		}

		public List<BarcodeFormat> PossibleFormats { get; set; }

		public bool? TryHarder { get; set; }
	}
}
