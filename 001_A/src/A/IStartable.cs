/*
 * Minimal contract for something that can be started and stopped.
 */
namespace A
{
    internal interface IStartable
    {
        void Start();
        void Stop();
    }
}
