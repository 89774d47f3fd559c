// Stand-in for Xamarin.Forms' Android platform: Forms.Init gives Xamarin.Forms the device's
// services, and FormsAppCompatActivity hosts the application and renders its web views.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, DeviceProperties>();
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>Keeps Application.Properties on the device between launches.</summary>
        class DeviceProperties : IDeserializer
        {
            public Task<IDictionary<string, object>> DeserializePropertiesAsync() =>
                Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>(AndroidDevice.SavedProperties));

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                AndroidDevice.SavedProperties = new Dictionary<string, object>(properties);
                return Task.CompletedTask;
            }
        }

        class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !AndroidDevice.Main.IsCurrent;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// In this stub the theme is always Light, whatever the device is set to. Forms on
            /// Android follows the system's night mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => AndroidDevice.Main.Post(_ => action(), null);

            public void StartTimer(TimeSpan interval, Func<bool> callback) =>
                AndroidDevice.Main.Post(async _ => { do await Task.Delay(interval); while (callback()); }, null);

            public Ticker CreateTicker() => new AnimationTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
            /// <summary>
            /// Every named size gives 14 in this stub. In Forms on Android, Micro, Small, Medium,
            /// Large and the other named sizes each give their own value.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);
            public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
            public void QuitApplication() => AndroidDevice.Current?.Finish();

            public void OpenUriAction(Uri uri) =>
                Android.App.Application.Context.StartActivity(new Intent(Intent.ActionView)
                    .SetData(Android.Net.Uri.Parse(uri.AbsoluteUri)).SetFlags(ActivityFlags.NewTask));
        }

        /// <summary>The app's own files on the device, where Forms keeps its image cache.</summary>
        class AppStorage : IIsolatedStorageFile
        {
            /// <summary>
            /// In this stub, files are kept under the machine's temp folder and are shared by every
            /// run. Forms on Android keeps them in the app's private storage.
            /// </summary>
            static readonly string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "priteto-device")).FullName;

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Path.Combine(root, path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Path.Combine(root, path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Path.Combine(root, path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult<DateTimeOffset>(File.GetLastWriteTimeUtc(Path.Combine(root, path)));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(Path.Combine(root, path), mode, access, share));
        }

        class AnimationTicker : Ticker
        {
            bool running;

            protected override void EnableTimer()
            {
                running = true;
                Device.StartTimer(TimeSpan.FromMilliseconds(16), () =>
                {
                    if (running)
                        SendSignals();
                    return running;
                });
            }

            protected override void DisableTimer() => running = false;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        global::Xamarin.Forms.Application application;

        protected void LoadApplication(global::Xamarin.Forms.Application application)
        {
            this.application = application;
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(application.MainPage))
                    Render(application.MainPage);
            };
            Render(application.MainPage);
        }

        /// <summary>Saves Application.Properties, as Forms does when the app goes to sleep.</summary>
        protected override void OnPause() => application?.SavePropertiesAsync();

        /// <summary>The page on screen may take the back press; else the activity finishes.</summary>
        public override void OnBackPressed()
        {
            if (application?.MainPage?.SendBackButtonPressed() != true)
                base.OnBackPressed();
        }

        /// <summary>Web views load their source as the platform's renderer does.</summary>
        static void Render(Element element)
        {
            // This stub only gives web views any behaviour: every other element is walked for its
            // children but gets no view. Forms on Android gives each element a renderer.
            if (element is WebView webView)
            {
                webView.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == WebView.SourceProperty.PropertyName)
                        Load(webView);
                };
                Load(webView);
            }
            if (element is Page page)
                page.DescendantAdded += (sender, e) => Render(e.Element);
            foreach (var child in ((IElementController)element).LogicalChildren)
                Render(child);
        }

        static void Load(WebView webView)
        {
            if (webView.Source is UrlWebViewSource source && source.Url != null)
                LoadUrl(webView, source.Url);
        }

        /// <summary>The web view goes to the address, as when a link in its page is tapped.</summary>
        public static void LoadUrl(WebView webView, string url)
        {
            var controller = (IWebViewController)webView;
            var source = new UrlWebViewSource { Url = url };
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
            controller.SendNavigating(navigating);
            // Here navigation reports Success as soon as no handler cancels it, and no page is
            // fetched. The Android renderer raises Navigated only after the page has loaded, and
            // it can report a failure.
            if (!navigating.Cancel)
                controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success));
        }
    }
}
