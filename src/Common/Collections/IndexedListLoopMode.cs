/*
 * How IndexedList.index treats values out of range: clamped to the ends or wrapped around.
 */
namespace CYVANO.Common.Collections
{
    public enum IndexedListLoopMode
    {
        CLAMP,
        LOOP
    }
}
