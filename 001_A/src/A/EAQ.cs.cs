/*
 * Contract for a download request with a settable URL and an output path that can only be read.
 */
using System;
namespace A
{
    internal interface IDownloadRequest
    {
        String OutputPath { get; }
        string Url { get; set; }
    }
}
