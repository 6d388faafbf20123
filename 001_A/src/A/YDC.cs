/*
 * Maps an item's id to a Facebook events loader: VNC returns the id as its key, and INC builds the
 * request URL and wraps it in NDC, which inserts the access token before loading.
 */
using System;
namespace A
{
    [RZQ(AllMembers = true), SXQ("Events", 4, "Facebook")]
    sealed class YDC : PCQ<BJC>
    {
        /// <summary>
        /// A missing id becomes an empty string, so the key is never null.
        /// </summary>
        protected override string VNC(Pelvedor.ApplicationItem item) { string id = item[MGB.Q(192043)]; if (id == null) { id = string.Empty; } return id; }
        /// <summary>
        /// Returns null when there is no id. Otherwise the URL covers six months before and after
        /// now, and its hash code becomes the request key.
        /// </summary>
        protected override BJC INC(Pelvedor.ApplicationItem item)
        {
            { if (string.IsNullOrEmpty(item[MGB.Q(192043)])) { return null; } var url = WDC.IIC.IIC(MGB.Q(497548) + item[MGB.Q(192043)] + string.Format(MGB.Q(497559), (int)PYC.I(System.DateTime.Now.AddMonths(6)), (int)PYC.I(System.DateTime.Now.AddMonths(-6))), false); return new NDC<FacebookModel.RootObject<FacebookModel.Event>>(new AAQ(url, url.GetHashCode().ToString(), MGB.Q(497763), null, null), WDC.IIC.ZA, WDC.IIC); }
        }
    }
}
