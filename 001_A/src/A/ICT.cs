/*
 * Three values, 0 to 2. Two of MCT's H overloads take an ICT.
 */
namespace A
{
	internal enum ICT
	{
		H = 0,
		T = 1,
		O = 2
	}
}
