/*
 * Declares value kinds and a parameterless data-changed callback.
 */
namespace A
{
    enum ValueKind
    {
        None,
        Text,
        Number,
        Boolean,
        Date
    }
    internal delegate void DataChangedHandler();
}
