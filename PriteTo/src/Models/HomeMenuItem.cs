/*
 * Menu entry model holding an id, a title and an icon URL, plus a menu type enum with one value.
 */
namespace PriteTo.Models
{
    public enum MenuItemType
    {
        Browse
    }
    public class HomeMenuItem
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string IconUrl { get; set; }
    }
}
