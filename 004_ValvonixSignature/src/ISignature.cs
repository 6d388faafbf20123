/*
 * Platform-neutral contract of a signature control: stroke settings, base64 vector save and load,
 * clearing, and PNG export, either plain or over an anti-copy background made from two text lines
 * and their colors.
 */
using System.Threading.Tasks;

namespace Valvonix.Signature
{
	internal interface ISignature
	{
		float StrokeWidth { get; set; }
		float TouchTolerance { get; set; }
		string StrokeColorString { set; }
		void LoadAsBase64(string data);
		string SaveAsBase64(bool reduceSpace = true);
		void Clear();
		Task<byte[]> SaveAsPngBytesAsync(int padding = 10);

		Task<byte[]> SaveAsPngBytesWithAntiCopyBackgroundAsync(int padding = 10, string backgroundLine1 = "anti-copy",
			string backgroundLine2 = "{0:yyyy-MM-dd HH:mm}", string backgroundLine1Color = "#b0c4de",
			string backgroundLine2Color = "#ffffe0");
	}
}
