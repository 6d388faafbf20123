/*
 * Declares one method for handing CMS list content to an implementer.
 */
namespace A
{
    using Pelvedor;

    internal interface IListContentReceiver
    {
        void SetListContent(CMSListContent content);
    }
}
