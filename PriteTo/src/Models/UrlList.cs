/*
 * Top-level menu entry from the menu-list endpoint, with the same fields as MobileMenu plus its
 * nested sub-entries.
 */
using System;
using System.Collections.Generic;

namespace PriteTo.Models
{
    public class UrlList
    {
        public int id { get; set; }
        public int main_menu_id { get; set; }
        public string image { get; set; }
        public string menu_name { get; set; }
        public string menu_link { get; set; }
        public bool is_active { get; set; }
        public DateTime created_date { get; set; }
        public DateTime created_time { get; set; }
        /// <summary>
        /// Null when the JSON has no such field; the view model passes it on unchanged.
        /// </summary>
        public List<MobileMenu> MobileMenus { get; set; }
    }
}
