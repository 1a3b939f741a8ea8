/*
 * Base node holding only a reference to the following item.
 */
namespace Velleza
{
    public class LinkedListItem
    {
        public LinkedListItem next;
    }
}
