/*
 * Builds an overlay for a page that is loading: a running orange activity indicator inside a
 * transparent AbsoluteLayout, which the caller places over its own content.
 */
using System;
using Xamarin.Forms;
using PriteTo.Helpers;

namespace PriteTo.Helpers
{
    public class Progress
    {
        public AbsoluteLayout CustomLoaderLayout(View MainGrid)
        {
            try
            {
                ActivityIndicator progress = new ActivityIndicator();
                AbsoluteLayout absoluteLayout = new AbsoluteLayout();
                progress.IsRunning = true;
                progress.IsVisible = true;
                progress.Color = Color.FromHex("#e64a19");

                AbsoluteLayout.SetLayoutFlags(absoluteLayout, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(absoluteLayout, new Rectangle(5, 5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

                AbsoluteLayout.SetLayoutFlags(progress, AbsoluteLayoutFlags.All);
                // With AbsoluteLayoutFlags.All, the 0.5, 0.5 position is proportional, so the
                // indicator sits centred in the overlay at its natural size.
                AbsoluteLayout.SetLayoutBounds(progress, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
                absoluteLayout.Children.Add(progress);

                absoluteLayout.IsVisible = true;
                absoluteLayout.BackgroundColor = Color.Transparent;
                // Opacity applies to the whole layout, children included, so the indicator is also
                // drawn at 30 percent.
                absoluteLayout.Opacity = 0.3;
                return absoluteLayout;
            }
            catch (Exception ex)
            {
                // On any exception the caller gets null instead of a layout and must check for it
                // before adding it to a page.
                return null;
            }
        }
    }
}
