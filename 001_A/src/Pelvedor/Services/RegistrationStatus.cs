/*
 * A two-value registration outcome: completed, or an invalid operation.
 */
namespace Pelvedor.Services
{
    internal enum RegistrationStatus
    {
        RegistrationCompleted,
        InvalidOperation
    }
}
