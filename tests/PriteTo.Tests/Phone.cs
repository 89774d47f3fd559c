using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android;
using PriteTo.Droid;
using PriteTo.Helpers;
using PriteTo.Services;
using PriteTo.Stubs;
using PriteTo.ViewModels;
using PriteTo.Views;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PriteTo.Tests
{
    /// <summary>Runs the app on the Android stand-in against the backend replacement.</summary>
    static class Phone
    {
        public static readonly Assembly AppAssembly = typeof(MainActivity).Assembly;

        static Phone() => Environment.SetEnvironmentVariable("PRITETO_API_URL", ApiServer.Start(0));

        /// <summary>A fresh device and app process, set up, then the app started from its launcher.</summary>
        public static MainActivity Launch(Action setup = null)
        {
            AndroidDevice.Reset();
            foreach (var type in new[] { typeof(ViewWebSourceVM), typeof(MenuPage), typeof(MenuItemsListView), typeof(StopLoader) })
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
                    field.SetValue(null, null);
            foreach (var property in typeof(StaticValues).GetProperties())
                property.SetValue(null, property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null);
            MyFirebaseMessagingService.PlaySounds = MyFirebaseMessagingService.SoundEnabled = false;
            MyFirebaseMessagingService.link = "";
            setup?.Invoke();
            return (MainActivity)AndroidDevice.LaunchApp(AppAssembly);
        }

        /// <summary>Launches and waits until the menu has loaded and the spinner is stopped (IStopLoader).</summary>
        public static MainPage LaunchMain(Action setup = null)
        {
            bool loaded = false;
            Launch(() =>
            {
                setup?.Invoke();
                StopLoader.StopLoadingIndicatorEvent += busy => loaded = !busy;
            });
            WaitFor(() => loaded);
            return Run(() => (MainPage)Application.Current.MainPage);
        }

        /// <summary>Starts the app again in the process Android kept, and waits as LaunchMain does.</summary>
        public static MainPage Reopen()
        {
            bool loaded = false;
            StopLoader.StopLoadingIndicatorEvent += busy => loaded = !busy;
            AndroidDevice.LaunchApp(AppAssembly);
            WaitFor(() => loaded);
            return Run(() => (MainPage)Application.Current.MainPage);
        }

        /// <summary>Launches with the push token already saved to the server.</summary>
        public static MainPage LaunchWithToken(string token) => LaunchMain(() =>
            AndroidDevice.SavedProperties = new Dictionary<string, object> { ["FCMToken"] = token, ["IsFCMSaved"] = true });

        /// <summary>The settings the server holds for the device token.</summary>
        public static string Sent(string device)
        {
            lock (ApiServer.Devices)
                return ApiServer.Devices.TryGetValue(device, out var settings) ? settings : null;
        }

        /// <summary>What Application.Properties holds under the key, or null.</summary>
        public static object Saved(string key) => Run(() => Application.Current.Properties.TryGetValue(key, out var value) ? value : null);

        public static T Run<T>(Func<T> function) => AndroidDevice.Main.Run(function);
        public static void Run(Action action) => AndroidDevice.Main.Run(action);

        public static void WaitFor(Func<bool> condition)
        {
            var time = Stopwatch.StartNew();
            while (!Run(condition))
            {
                Assert.True(time.Elapsed < TimeSpan.FromSeconds(10), "timed out");
                Thread.Sleep(10);
            }
        }

        public static ViewWebSource Web(MainPage main) => (ViewWebSource)((NavigationPage)main.Detail).RootPage;
        public static WebView WebView(MainPage main) => Find<WebView>(Web(main));
        public static string WebUrl(MainPage main) => Run(() => ((UrlWebViewSource)WebView(main).Source).Url);
        public static Page Top => Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() ?? Application.Current.MainPage;

        /// <summary>The first element below root, in order, that is a T and matches.</summary>
        public static T Find<T>(Element root, Func<T, bool> match = null) where T : Element
        {
            foreach (var child in ((IElementController)root).LogicalChildren)
                if (child is T found && (match == null || match(found)) || (found = Find(child, match)) != null)
                    return found;
            return null;
        }

        public static Label Label(Element root, string text) => Find<Label>(root, l => l.Text == text);

        /// <summary>A tap on the view, taken by the nearest view that has a tap recognizer.</summary>
        public static void Tap(Element element) => Run(() =>
        {
            while (!(element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any()))
                element = element.Parent;
            ((View)element).GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped((View)element);
        });
    }
}
