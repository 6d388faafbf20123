namespace Pelvedor.Scripting
{
	/// <summary>
	/// What scripts see of a movie player; it is shown and hidden like any control.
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
