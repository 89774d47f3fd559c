/*
 * Registers StopLoader with DependencyService so shared code can resolve IStopLoader. Each call is
 * relayed to StopLoadingIndicatorEvent subscribers, such as the view model that sets IsBusy.
 */
[assembly: Xamarin.Forms.Dependency(typeof(PriteTo.Services.StopLoader))]

namespace PriteTo.Services
{
    public class StopLoader : IStopLoader
    {
        public delegate void StopLoadingIndicator(bool isBusy);
        public static event StopLoadingIndicator StopLoadingIndicatorEvent;
        void IStopLoader.StopLoader(bool isBusy)
        {
            StopLoadingIndicatorEvent.Invoke(isBusy);
        }
    }
}
