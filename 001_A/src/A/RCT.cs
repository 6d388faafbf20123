using Pelvedor;

namespace A
{
	internal interface RCT
	{
		void H(OZH H);
	}
}
