/*
 * Implementers receive a Pelvedor.CMSListContent through their single method C.
 */
namespace A{
	internal interface BZZ
	{
		void C(Pelvedor.CMSListContent content);
	}
}
