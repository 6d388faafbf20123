/*
 * Read-only item data: string fields, a Duration that may be null, three Int32 counts, and a PC
 * method that returns a string.
 */
using System;

namespace A{
	internal interface CYZ
	{
		String Title {get;}
		String PlayerUrl {get;}
		String UploadDate {get;}
		String PreviewImageUrl {get;}
		String LargeImgUri {get;}
		String Description {get;}
		TimeSpan? Duration {get;}
		Int32 Views {get;}
		Int32 Likes {get;}
		Int32 DisLikes {get;}
		String PC();
	}
}
