// Stand-in for the original build's string table, whose strings are hidden and are not decoded
// here. Get returns the key's own digits (invariant culture), so each block still gets a distinct,
// fixed map name that every program using this library agrees on, and MiscData's ShutDown
// default is a fixed string.
using System.Globalization;

namespace MemoryMap
{
    internal static class StringCache
    {
        public static string Get(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
