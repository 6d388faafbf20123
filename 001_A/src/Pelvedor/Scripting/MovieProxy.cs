namespace Pelvedor.Scripting
{
	/// <summary>
	/// 
	/// </summary>
	[Preserve(AllMembers = true)]
	internal class MovieProxy : ControlProxy
	{
		public MovieProxy(Controls.DWMovie control)
			: base(control)
		{
		}

		public Controls.DWMovie Movie
		{
			get { return view as Controls.DWMovie; }
		}
	}
}
