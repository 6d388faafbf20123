namespace A
{
	internal sealed class AYL : CLF<DHL>
	{
		public AYL()
		{
		}

		/// <summary>
		/// Gets the ops.
		/// </summary>
		/// <returns>The ops.</returns>
		protected override string WG(JAF widget)
		{
			// The FHL flags differ from the video source: this one requests images, not video.
			return string.Format("instagram-image-{0}", widget.Id);
		}

		/// <summary>
		/// Gets the pipeline.
		/// </summary>
		/// <returns>The pipeline.</returns>
		protected override DHL AG(JAF widget) { return new FHL(widget, false, true, false); }

	}
}
