/*
 * Tags each property value with its kind, including nested tables, an invalid marker and an end
 * marker.
 */
namespace SteamEdit.Data
{
    internal enum PropertyType
    {
        _Invalid_ = -1,
        Table = 0x0,
        String = 0x1,
        Int32 = 0x2,
        Float = 0x3,
        WString = 0x5,
        Color = 0x6,
        Uint64 = 0x7,
        END = 0x8
    }
}
