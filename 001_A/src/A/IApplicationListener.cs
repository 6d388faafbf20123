/*
 * Declares a listener contract that starts with application info and stops without arguments.
 */
namespace A
{
    internal interface IApplicationListener
    {
        void Start(global::Pelvedor.ApplicationInfo application);
        void Stop();
    }
}
