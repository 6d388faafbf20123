namespace A
{
	[DWAdapterId("ADEBlog")]
	[DataSourcePersistent(AllMembers = true)]
	internal sealed class QYL : CLF<Pelvedor.CMSList>
	{
		public QYL()
		{
		}

		/// <summary>
		/// Client-only items are skipped upward, so the cache key uses the first real ancestor's
		/// id. A null item is returned as-is.
		/// </summary>
		internal static JAF RS(JAF item)
		{
			if (item != null)
			{
				if (item.IsClientOnly)
					return RS(item.Parent);
			}
			return item;
		}

		/// <summary>
		/// Gets the ops.
		/// </summary>
		/// <returns>The ops.</returns>
		protected override string WG(JAF widget)
		{
			return string.Format("foto-shared-by-{0}", RS(widget).Id);
		}

		/// <summary>
		/// Gets the pipeline.
		/// </summary>
		/// <returns>The pipeline.</returns>
		protected override Pelvedor.CMSList AG(JAF widget) { return Pelvedor.DataManager.GetCMSList(widget, true); }

	}
}
