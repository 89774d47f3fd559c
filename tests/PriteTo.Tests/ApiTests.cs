/*
 * Checks the app's four backend calls against the stub API server, both when the server accepts
 * the request token and when it refuses it. Also checks the loader overlay that Progress builds.
 * The refusal test swaps the static ApiServer.Token, which the server's thread reads, and restores
 * it in finally so that later tests still get answers.
 */
using System.Linq;
using System.Threading.Tasks;
using PriteTo.Helpers;
using PriteTo.Services;
using PriteTo.Stubs;
using Xamarin.Forms;
using Xunit;
using static PriteTo.Tests.Phone;

namespace PriteTo.Tests
{
    public class ApiTests
    {
        [Fact]
        public async Task CallsReturnTheServersAnswers()
        {
            Launch();
            Assert.Equal("https://www.portal.example/forum.php", (await ApiServices.GetHomeUrl()).menu_link);
            var links = await ApiServices.GetLinks();
            Assert.Equal(new[] { "News", "Contact", "Old Forum" }, links.Select(l => l.menu_name));
            Assert.Equal(3, links[0].MobileMenus.Count);
            Assert.Equal("https://play.google.com/store/apps/details?id=com.priteto.app", await ApiServices.PlayStoreUrl());
            Assert.True(await ApiServices.SaveFCMTokenToServer("t1", false, true, 3));
            // The server stores the settings exactly as they arrive in the headers. So this string
            // shows that the false notification flag goes out as 0 and the true sound flag as
            // True.
            Assert.Equal("isnotification=0 issound=True timer=3", Sent("t1"));
            // An empty device token makes SaveDevice refuse the settings and answer false, and the
            // call passes that false on.
            Assert.False(await ApiServices.SaveFCMTokenToServer("", true, false, 2));
        }

        [Fact]
        public async Task RefusedCallsGiveNullOrFalse()
        {
            Launch();
            string token = ApiServer.Token;
            // From here on, every request carries a token other than ApiServer.Token. The server
            // therefore answers 401 on every path, and each call must give null or false.
            ApiServer.Token = "another token";
            try
            {
                Assert.Null(await ApiServices.GetHomeUrl());
                Assert.Null(await ApiServices.GetLinks());
                Assert.Null(await ApiServices.PlayStoreUrl());
                Assert.False(await ApiServices.SaveFCMTokenToServer("t2", true, false, 2));
                Assert.Null(Sent("t2"));
            }
            finally
            {
                ApiServer.Token = token;
            }
        }

        [Fact]
        public void LoaderOverlayHoldsARunningCentredSpinner()
        {
            Launch();
            var overlay = Run(() => new Progress().CustomLoaderLayout(new Grid()));
            var spinner = Assert.IsType<ActivityIndicator>(Assert.Single(overlay.Children));
            Assert.True(spinner.IsRunning && spinner.IsVisible);
            Assert.Equal(AbsoluteLayoutFlags.All, AbsoluteLayout.GetLayoutFlags(spinner));
            Assert.Equal(new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayout.GetLayoutBounds(spinner));
            Assert.Equal(0.3, overlay.Opacity);
        }
    }
}
