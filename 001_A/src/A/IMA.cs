namespace A
{
	/// <summary>
	/// V is overloaded for NMA and for plain object.
	/// </summary>
	internal interface IMA
	{
		void H(NMA H);
		void Y(NMA H);
		bool V(NMA H);
		bool V(object H);
		void Q();
		void U();
	}
}
