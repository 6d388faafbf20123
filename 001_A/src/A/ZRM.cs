/*
 * Connector that, for an item with a non-empty id, queries that id's events from six months before
 * to six months after now, and returns null for an empty id.
 */
using A;
using A;
using System;
using FacebookModel;

namespace A
{
	[Pelvedor.Preserve(AllMembers = true)]
	[Pelvedor.DataConnector("Events", 4, "Facebook")]
	internal sealed class ZRM : AMD<Pelvedor.IDataSource>
	{
        protected override string IUM(Pelvedor.ApplicationItem D)
        {
          	return D[KHJ.J(193987)] ?? string.Empty;
        }

		protected override Pelvedor.IDataSource NUM(Pelvedor.ApplicationItem D)
		{
			if (string.IsNullOrEmpty(D[KHJ.J(193987)]))
				return null;

			// Unix seconds are cast to int, which holds up to 2,147,483,647; the later bound goes
			// first into the format.
			int months_future = (int)new DateTimeOffset(DateTime.Now.AddMonths(6)).ToUnixTimeSeconds();
			int months_past = (int)new DateTimeOffset(DateTime.Now.AddMonths(-6)).ToUnixTimeSeconds();

			string url = Pelvedor.FacebookDataConnector.Instance.GraphQuery(KHJ.J(501393) + D[KHJ.J(193987)] +
				string.Format(KHJ.J(501404), months_future, months_past), false);
			return new Pelvedor.FacebookDataSource<FacebookModel.RootObject<FacebookModel.Event>>(new Pelvedor.NetworkRequest(url, url.GetHashCode().ToString(), KHJ.J(501608), null, null), Pelvedor.FacebookDataConnector.Instance.cache, Pelvedor.FacebookDataConnector.Access);
		}

	}
}
