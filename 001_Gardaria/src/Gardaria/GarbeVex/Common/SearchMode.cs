/*
 * Lists six search modes and stores them as a byte.
 */
namespace Gardaria.GarbeVex.Common
{
    public enum SearchMode : byte
    {
        Regular,
        StartWith,
        EndWith,
        Contain,
        Wildcard,
        InPage
    }
}
