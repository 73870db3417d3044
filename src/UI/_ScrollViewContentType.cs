/*
 * Scroll content kinds; Default and Header are 0 and 1, while None is pinned at 99.
 */
namespace UI
{
    public enum _ScrollViewContentType { Default, Header, None = 99 }
}
