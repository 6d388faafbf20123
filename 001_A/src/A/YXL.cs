namespace A
{
	// YXL is the name that copies of the framework in this folder give to Pelvedor.Session: D is Session.Current.
	internal static class YXL
	{
		internal static Pelvedor.Session D
		{
			get { return Pelvedor.Session.Current; }
			set { Pelvedor.Session.Current = value; }
		}
	}
}
