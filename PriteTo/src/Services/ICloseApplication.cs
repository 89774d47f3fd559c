/*
 * Hook that lets shared code ask the platform to close the app.
 */
namespace PriteTo.Services
{
    public interface ICloseApplication
    {
        void CloseApp();
    }
}
