namespace A
{
    using System;

    // The arguments of IImageNotifier.ImageLoaded (IImageNotifier.cs), raised when an image load is reported.
    // No file raises the event or reads a member of its arguments, so none is given.
    internal sealed class GXJ : EventArgs
    {
    }
}
