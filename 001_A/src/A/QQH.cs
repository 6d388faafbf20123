/*
 * WG's bool defaults to false. Events CD and SD use the TQH and OQH delegates, and ZQT returns a
 * List<BQH>.
 */
using Pelvedor.Services;
using System;
using System.Collections.Generic;
using static ICSharpCode.SharpZipLib.Zip.ZipFile;
using static System.String;

namespace A
{
	internal interface QQH
	{
		void WG(bool H = false);
		event TQH CD;
		event OQH SD;
		void BHT();
		List<BQH> ZQT();
	}
}
