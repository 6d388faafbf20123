/*
 * Builds an RRM from the nearest self-or-ancestor item that is not client-only.
 */
namespace A
{
	[ABD("Foto", 3, "Pelvedor CMS")]
	[ZAD(AllMembers = true)]
	internal sealed class SRM : AMD<RRM>
	{

		public SRM()
		{
		}

		protected override string IUM(XCD D)
		{
			return string.Format(KHJ.J(502724), D.Id);
		}

		protected override RRM NUM(XCD D)
		{
			return new RRM(QGM.N(ResolveContentItem(D), true));
		}

        /// <summary>
        /// Climbs while the item is client-only and has a parent; a parentless item it reaches
        /// gives null.
        /// </summary>
        private XCD ResolveContentItem(XCD D)
        {
            if (!D.IsClientOnly || D.Parent == null)
            {
                if (D.Parent == null)
                    return null;
                return D;
            }
            return ResolveContentItem(D.Parent);
        }
    }

}
