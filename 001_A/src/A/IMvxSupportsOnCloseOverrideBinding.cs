/*
 * Declares a target that accepts an on-close override value of type T.
 */
namespace A
{
    interface IMvxSupportsOnCloseOverrideBinding <T>
    {
        void SetOnCloseOverride(T value);
    }
}
