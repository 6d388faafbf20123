/*
 * Media playback state; Stopped is zero and so the default.
 */
namespace A {
    internal enum MediaPlayingState {
        Stopped = 0,
        Playing = 1,
        Paused = 2,
    }
}
