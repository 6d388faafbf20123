
/*
 * Lists three video kinds; None is the zero default.
 */
namespace A
{
    enum VideoType
{
    None,
    Url,
    Embedded
}
}
