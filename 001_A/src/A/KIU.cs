/*
 * Keys its items on one field of the application item and builds each as an XSU from that value; a
 * static UrlCache reads fetched streams whole as strings.
 */
namespace A
{
	[RCU("Twitter", 2, "hash")]
	[SNU(AllMembers = true)]
	sealed class KIU:
		GIU<SSU>
	{
		internal static Pelvedor.UrlCache<string, string> RX =
			new Pelvedor.UrlCache<string, string>(25, WEB.U(135613), string.Empty,
				delegate(System.IO.MemoryStream stream){ using(var reader =
				new System.IO.StreamReader(stream)) return reader.ReadToEnd(); },
				new System.TimeSpan(0, 5, 0), 8, null);
		protected override string YVI(Pelvedor.ApplicationItem item) => item[WEB.U(135650)];
		protected override SSU TVI(Pelvedor.ApplicationItem item) => new XSU(item[WEB.U(135650)], 40);
	}
}
