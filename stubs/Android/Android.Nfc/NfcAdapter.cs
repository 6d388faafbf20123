// Stand-in for Mono.Android's Android.Nfc.NfcAdapter: the app names it in a using directive (an alias or using static) and uses nothing of it.
namespace Android.Nfc
{
	public sealed partial class NfcAdapter
	{
	}
}
