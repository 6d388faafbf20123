/*
 * File request with a read-only output path and a settable URL.
 */
namespace A
{
	internal interface IFileRequest
	{
		string OutputPath { get; }

		string Url { get; set; }
	}
}
