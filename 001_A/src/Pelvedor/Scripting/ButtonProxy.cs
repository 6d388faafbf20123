namespace Pelvedor.Scripting
{
	/// <summary>
	/// What scripts see of a button: its value is its caption.
	/// </summary>
	[Preserve(AllMembers = true)]
	internal class ButtonProxy : ControlProxy
	{
		public ButtonProxy(DWButton control)
			: base(control)
		{
		}

		public DWButton Button
		{
			get { return view as DWButton; }
		}

		private readonly System.Collections.Generic.List<System.EventHandler> clickHandlers = new System.Collections.Generic.List<System.EventHandler>();

		/// <summary>The caption; the same as Value.</summary>
		public string Title
		{
			get { return Value; }
			set { Value = value; }
		}

		public bool Enabled
		{
			get { return Button != null && Button.Enabled; }
			set
			{
				if (Button != null)
					Button.Enabled = value;
			}
		}

		/// <summary>
		/// Runs the action on each click of the button, in place of the action bound before (a row binds its
		/// layout each time it is drawn), until the proxy is destroyed.
		/// </summary>
		public void BindClick(System.Action action)
		{
			if (Button == null || action == null)
				return;
			clickHandlers.ForEach(old => Button.OnClick -= old);
			clickHandlers.Clear();
			System.EventHandler handler = (sender, e) => action();
			clickHandlers.Add(handler);
			Button.OnClick += handler;
		}

		public override void Destroy()
		{
			if (Button != null)
				foreach (var handler in clickHandlers)
					Button.OnClick -= handler;
			clickHandlers.Clear();
			base.Destroy();
		}
	}
}
