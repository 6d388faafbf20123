/*
 * Read-only strings, a nullable Duration, and int counts Views, Likes and DisLikes. UploadDate is
 * a string, not a DateTime.
 */
using System;

namespace A
{
	internal interface GHT
	{
		string Title {
			get;
		}
		string PlayerUrl {
			get;
		}
		string UploadDate {
			get;
		}
		string PreviewImageUrl {
			get;
		}
		string LargeImgUri {
			get;
		}
		string Description {
			get;
		}
		Nullable<TimeSpan> Duration {
			get;
		}
		int Views {
			get;
		}
		int Likes {
			get;
		}
		int DisLikes {
			get;
		}
		string HH();
	}
}
