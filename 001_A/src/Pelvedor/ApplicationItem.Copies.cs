using System;
using System.Collections.Generic;

namespace Pelvedor
{
    /// <summary>
    /// The names that the copies of the framework in A/ (as DPI) give to members of the application item,
    /// each the member it stands for, and the short id that the debugger display shows.
    /// </summary>
    internal partial class ApplicationItem
    {
        /// <summary>ServerId under the copies' name.</summary>
        internal Guid? XE
        {
            get { return ServerId; }
        }

        /// <summary>CreateChild under the copies' name.</summary>
        internal ApplicationItem UE(string caption, Type controllerType, bool appendToApp = true, object dataObject = null, params KeyValuePair<string, string>[] customProperties)
        {
            return CreateChild(caption, controllerType, appendToApp, dataObject, customProperties);
        }

        /// <summary>CreateChild under the name that other copies (GPL's users, WebService, ViewQr) give it.</summary>
        internal ApplicationItem BT(string caption, Type controllerType, bool appendToApp = true, object dataObject = null, params KeyValuePair<string, string>[] customProperties)
        {
            return CreateChild(caption, controllerType, appendToApp, dataObject, customProperties);
        }

        /// <summary>Style under the copies' names (OT in the copies that call their screen base OO, DP in those that call it PN).</summary>
        internal Style OT
        {
            get { return Style; }
        }

        internal Style DP
        {
            get { return Style; }
        }

        /// <summary>Style under the name of the copies with ApplyStyle named D (CNF, ContactFragment, DataSourceCategoryController, ColorUtils; twin of CNF: Controllers/VideoDetailFragment).</summary>
        internal Style R
        {
            get { return Style; }
        }

        /// <summary>Style under the name that A/SideNavigationActivity gives it (twin: SlidingActivity reads the same colours from Style).</summary>
        internal Style AppDesign
        {
            get { return Style; }
        }

        /// <summary>Style under the name that Controllers/VideoDetailFragment and VideoListFromChildsFragment give it (twin of VideoDetailFragment: CNF's R).</summary>
        internal Style StyledObject
        {
            get { return Style; }
        }

        /// <summary>The first eight hex digits of the Id, enough to tell items apart in the debugger and logs.</summary>
        internal string IdDbg
        {
            get { return Id.ToString("N").Substring(0, 8); }
        }
    }
}
