/*
 * Contract for showing titled messages with an optional MessageType and duration; the last
 * overload takes button labels and passes an int to onButtonClicked.
 */
namespace A {
    internal interface IMessageService {
        void Show(string title, string message);
        void Show(string title, string message, MessageType type);
        void Show(string title, string message, int duration);
        void Show(string title, string message, MessageType type, int duration);
        void Show(string title, string message, System.Action<int> onButtonClicked, params string[] buttons);
    }
}
