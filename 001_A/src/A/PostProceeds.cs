/*
 * Outcomes of a post: success, redirect or failure.
 */
namespace A
{
    enum PostProceeds { Success, Redirect, PostFailed }
}
