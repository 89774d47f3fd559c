// The ids of the resources the code uses, as aapt numbers the resources in this folder.
namespace PriteTo.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int icon_logo = 0x7f020004;
            public const int logo_priteto_app_icon_round = 0x7f020006;
        }

        public partial class Layout
        {
            public const int Tabbar = 0x7f040000;
            public const int Toolbar = 0x7f040001;
        }

        public partial class Raw
        {
            public const int playsound = 0x7f050000;
        }
    }
}
