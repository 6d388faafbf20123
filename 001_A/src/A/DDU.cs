namespace A
{
	/// <summary>
	/// A shared layout as ADU (a copy of Pelvedor.SettingsRow) names it: <see cref="Pelvedor.SharedView"/> with its
	/// members renamed (G the template, I the layout binding). The framework's DoBindLayout hands on to I.
	/// </summary>
	internal class DDU : Pelvedor.SharedView
	{
		protected DDU()
		{
		}

		public DDU(string template) : base(template)
		{
		}

		protected string G
		{
			get { return Template; }
			set { Template = value; }
		}

		protected virtual void I()
		{
			base.DoBindLayout();
		}

		protected sealed override void DoBindLayout()
		{
			I();
		}
	}
}
