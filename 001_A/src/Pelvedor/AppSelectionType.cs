
/*
 * Declares five app selection kinds as a plain enum, valued 0 to 4.
 */
namespace Pelvedor
{
    internal enum AppSelectionType { All, Own, Invited, Demo, Published }
}
