namespace A
{
	/// <summary>
	/// Subclass of CXI with no added members, created by MusicModelProcessor.
	/// </summary>
	internal sealed class AudioModelParser: CXI
	{
		public AudioModelParser ()
		{
		}
	}
}
