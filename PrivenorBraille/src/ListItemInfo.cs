/*
 * Carries a list item's nesting level, its running number and its list kind, all read-only once
 * constructed.
 */
namespace Privenor.Braille
{
    class ListItemInfo
    {
        public ListItemInfo(int level, int itemNumber, ListTypes listType)
        {
            Level = level;
            ItemNumber = itemNumber;
            ListType = listType;
        }

        public int ItemNumber { get; private set; }

        public ListTypes ListType { get; private set; }

        public int Level { get; private set; }
    }
}
