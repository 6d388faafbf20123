/*
 * Supplies an events provider that turns a channel's Id into the link "events/{Id}" and creates a
 * WebEvents reader carrying the application's security token.
 */
#region Using statements

using Pelvedor;
using Pelvedor.DataModels;
using A.J;
using MJ;

#endregion

namespace A
{
    [Events("Events", 1, "Pelvedor CMS")]
    sealed class AppEvents : JsonProvider<IEvents>
    {
        protected override string ResolveLink (HubChannel Q)
        {
            return string.Format ("events/{0}", Q.Id);
        }


        protected override IEvents Create (HubChannel Q)
        {
            return new WebEvents (Q, AppDevUtility.SecurityToken, true);
        }
    }
}
