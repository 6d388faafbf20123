/*
 * Declares a feature that starts with application info and stops, plus realtime connection states.
 */
using Pelvedor;
namespace A
{
    interface IApplicationFeature
    {
        void Start(ApplicationInfo application);
        void Stop();
    }
    enum RealtimeStateType
    {
        Disabled,
        Connected,
        TryingToReconnect,
        Disconnected
    }
}
