/*
 * Three ordered levels: Low is 0, Medium 1 and High 2.
 */
namespace A
{
    enum Level
    {
        Low,
        Medium,
        High,
    }
}
