/*
 * Numbers two order sources from 1, leaving 0 unnamed.
 */
namespace Common.Constants
{
    public enum OrderSource
    {
        Interface = 1,
        RetailWebPortal = 2,
    }
}
