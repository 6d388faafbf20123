/*
 * Describes an item with a Guid, text fields, an image and a description, and an optional DateTime
 * that may be null. T resolves a string to a Pelvedor CMS list content.
 */
using System;

namespace A
{
    internal interface DJL
    {
        Guid Q
        {
            get;
        }
        string Y
        {
            get;
        }
        string Image
        {
            get;
        }
        string Description
        {
            get;
        }
        Pelvedor.CMSListContent T (string H);
        DateTime? U
        {
            get;
        }
        string X
        {
            get;
        }
        string R
        {
            get;
        }
    }
}
