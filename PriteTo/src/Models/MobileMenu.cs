/*
 * Shape of one menu entry as Json.NET deserializes it from the server; the property names follow
 * the JSON field names, so renaming one stops that field from mapping.
 */
using System;

namespace PriteTo.Models
{
    public class MobileMenu
    {
        public int id { get; set; }
        public int main_menu_id { get; set; }
        public string image { get; set; }
        public string menu_name { get; set; }
        public string menu_link { get; set; }
        public bool is_active { get; set; }
        public DateTime created_date { get; set; }
        public DateTime created_time { get; set; }
        public object MobileMenus { get; set; }
    }
}
