/*
 * Host lifecycle calls plus running a PropertyBag action and showing a message.
 */
namespace Pelvedor.Core
{
    internal interface IHostController
    {
        void Run(Pelvedor.PropertyBag action);
        void Start();
        void Stop();
        void Pause();
        void ShowMessage(string message);
        void Close();
    }
}
