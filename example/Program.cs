// The start: runs the backend replacement, points the app at it, launches MainActivity as Android
// launches the launcher activity, and prints what the app shows once the page has loaded.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android;
using PriteTo.Droid;
using PriteTo.Models;
using PriteTo.Stubs;
using PriteTo.Services;
using PriteTo.Views;
using Xamarin.Forms;

Environment.SetEnvironmentVariable("PRITETO_API_URL", ApiServer.Start(0));
var loaded = new ManualResetEventSlim();
StopLoader.StopLoadingIndicatorEvent += busy => loaded.Set();
AndroidDevice.LaunchApp(typeof(MainActivity).Assembly);

AndroidDevice.Main.Run(() => Console.WriteLine("Page: " + Application.Current.MainPage.GetType().Name));
if (!(AndroidDevice.Main.Run(() => Application.Current.MainPage) is MainPage main))
    return;
var web = (ViewWebSource)((NavigationPage)main.Detail).RootPage;
loaded.Wait(TimeSpan.FromSeconds(30));

AndroidDevice.Main.Run(() =>
{
    Console.WriteLine("Menu:");
    foreach (var section in ((MenuPage)main.Flyout).FindByName<StackLayout>("stackMain").Children.OfType<MenuItemsListView>())
    {
        Console.WriteLine("  " + section.FindByName<Label>("lblHeader").Text);
        foreach (var entry in (List<MobileMenu>)section.FindByName<ListView>("ListViewMenu").ItemsSource)
            Console.WriteLine("    " + entry.menu_name);
    }
    var webView = ((Grid)web.Content).Children.OfType<WebView>().First();
    Console.WriteLine("Web view: " + ((UrlWebViewSource)webView.Source).Url);
});
