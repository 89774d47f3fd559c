/*
 * Xamarin.Forms page whose button handler asks a platform-registered settings service to open the
 * settings screen.
 */
using System;
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriteTo.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PasswordNotRegistered : ContentPage
	{
		public PasswordNotRegistered()
		{
			InitializeComponent();
		}

		private void Button_Clicked(object sender, EventArgs e)
		{
			try
			{
				// DependencyService.Get returns null when no implementation is registered, so the
				// resulting exception ends in the empty catch below.
				DependencyService.Get<Services.ISettingsService>().OpenSettings();
			}
			catch (Exception)
			{
			}
		}
	}
}
