/*
 * Callback signature receiving an exception object and the related IFileRequest.
 */
using System;

namespace A{
	internal delegate void HWC(Object exceptionObject, IFileRequest request);
}
