/*
 * Read-only result of a service call: success flag, message, codes, content and keyed values.
 */
namespace A
{
    internal interface IServiceResponse
    {
        bool IsSuccess { get; }
        string Message { get; }
        int StatusCode { get; }
        int ErrorCode { get; }
        string Content { get; }

        object GetValue(string key);
    }
}
