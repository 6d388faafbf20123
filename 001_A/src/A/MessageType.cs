/*
 * Severity passed to IMessageService.Show; Info is the zero default.
 */
namespace A {
    internal enum MessageType {
        Info = 0,
        Warning = 1,
        Error = 2,
    }
}
