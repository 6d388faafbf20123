// Namespaces of ZXing.Net.Mobile and the Java ZXing binding that the app imports with a using directive but takes nothing from. Each holds an
// internal marker so that the using directive resolves; the library's types themselves are not called.
namespace Com.Google.Zxing
{
	internal static class NamespaceMarker
	{
	}
}

namespace Com.Google.Zxing.Common
{
	internal static class NamespaceMarker
	{
	}
}

namespace Com.Google.Zxing.Qrcode
{
	internal static class NamespaceMarker
	{
	}
}

namespace Com.Google.Zxing.Qrcode.Encoder
{
	internal static class NamespaceMarker
	{
	}
}

namespace ZXing.Net.Mobile.Android
{
	internal static class NamespaceMarker
	{
	}
}
