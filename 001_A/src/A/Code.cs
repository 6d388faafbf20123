/*
 * Named codes with explicit values; gaps such as 0, 2 and 4 match no member.
 */
namespace A
{
    enum Code
    {
        Code1 = 1,
        Code3 = 3,
        Code5 = 5,
        Code6 = 6,
        Code13 = 13,
        Code15 = 15,
        Code16 = 16,
        Code17 = 17,
        Code18 = 18,
    }
}
