/*
 * Log severities ordered by value, so comparisons such as >= Warning work.
 */
namespace A {
    internal enum LogLevel {
        Debug = 0,
        Info = 1,
        Warning = 2,
        Error = 3,
        Fatal = 4,
    }
}
