/*
 * Static state shared by all pages and view models in the process: the home link and image,
 * fetched menus, notification settings, and the back-navigation history with its pending
 * back-press flag.
 */
using PriteTo.Models;
using System.Collections.Generic;

namespace PriteTo.Helpers
{
    public class StaticValues
    {
        public static string HomeUrl { get; set; }
        public static string HomeUrlImage { get; set; }
        public static List<UrlList> UrlLists { get; set; }
        public static bool IsKeyGuardSecure { get; set; }
        public static bool IsNotificationEnabled { get; set; }
        public static string NotificationLink { get; set; }

        public static List<string> UrlVisitedList { get; set; }
        public static bool IsBackPressed { get; set; }
        public static int TimerCountdown { get; set; }
    }
}
