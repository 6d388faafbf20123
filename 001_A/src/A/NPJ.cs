/*
 * Delegate converting a field value of any type to a string.
 */
namespace A
{
    using Pelvedor;
    using CLU;

    internal delegate string FieldFormatter(object fieldValue);
}
