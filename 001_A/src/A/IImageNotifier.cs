/*
 * Exposes a single event signalling that an image has loaded.
 */
namespace A
{
    using System;
    interface IImageNotifier {
        event EventHandler<GXJ> ImageLoaded;
    }
}
