/*
 * Declares a delegate that turns a field value into display text, and five web-service parameter
 * kinds.
 */
namespace Pelvedor.DataModel
{
    internal delegate string FieldDisplayFuncDelegate(object fieldValue);

    internal enum WSParamterType
    {
        Header,
        Query,
        Template,
        Body,
        Local,
    }
}
