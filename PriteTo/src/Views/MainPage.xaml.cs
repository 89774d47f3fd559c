using System.Threading.Tasks;
using PriteTo.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriteTo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : FlyoutPage
    {
        public MainPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the page of the menu item type (only Browse, the web page) and hides the menu.
        /// </summary>
        public Task NavigateFromMenu(int id)
        {
            if (id == (int)MenuItemType.Browse)
                Detail = browsePage;
            IsPresented = false;
            return Task.CompletedTask;
        }
    }
}
