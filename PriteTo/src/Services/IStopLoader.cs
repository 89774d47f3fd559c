/*
 * Contract for setting the busy state of the loading indicator; StopLoader implements it.
 */
namespace PriteTo.Services
{
    public interface IStopLoader
    {
        void StopLoader(bool isBusy);
    }
}
