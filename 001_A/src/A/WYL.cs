using A;

namespace A
{
	[DWAdapterId("VideoNew")]
	internal sealed class WYL : CLF<DHL>
	{
		public WYL()
		{
		}

		/// <summary>
		/// Gets the ops.
		/// </summary>
		/// <returns>The ops.</returns>
		protected override string WG(JAF widget)
		{
			// The key uses the widget id itself, unlike the shared-photo source, which climbs past
			// client-only items.
			return string.Format("instagram-video-{0}", widget.Id);
		}

		/// <summary>
		/// Gets the pipeline.
		/// </summary>
		/// <returns>The pipeline.</returns>
		protected override DHL AG(JAF widget) { return new FHL(widget, false, false, true); }

	}
}
