/*
 * Declares copying from an ApplicationInfo and a separate parameterless initialization step.
 */
namespace A
{
    internal interface IApplicationInfoInitializer
    {
        void CopyFrom(Pelvedor.ApplicationInfo source);

        void Initialize();
    }
}
