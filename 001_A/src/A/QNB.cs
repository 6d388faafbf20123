namespace A
{
	/// <summary>
	/// Contract over VNB items, with O overloaded to accept either a typed VNB or any object.
	/// </summary>
	internal interface QNB
	{
		void Y(VNB item);

		void T(VNB item);

		bool O(VNB item);

		bool O(object item);

		void J();

		void W();
	}
}
