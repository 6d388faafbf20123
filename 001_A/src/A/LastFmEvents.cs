/*
 * Supplies a LastFM events provider that reads the channel name, using an empty string when
 * absent, and hands it to a LastFmHandler.
 */
#region Using statements

using Pelvedor;
using Pelvedor.DataModels;
using A.J;


#endregion


namespace A
{
    [Events("Events", 3, "LastFM")]
    [Preserve(AllMembers = true)]
    sealed class LastFmEvents : JsonProvider<IEvents>
    {
        protected override string ResolveLink (HubChannel Q)
        {
            return Q["Channel"] ?? string.Empty;
        }
        protected override IEvents Create (HubChannel Q)
        {
            return new LastFmHandler (this.ResolveLink (Q));
        }
    }
}
