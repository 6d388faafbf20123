namespace A
{
	/// <summary>
	/// Subclass of DWTrack with no added members, created by MusicModelProcessor.
	/// </summary>
	internal sealed class AudioModelParser: Pelvedor.DWTrack
	{
		public AudioModelParser ()
		{
		}
	}
}
