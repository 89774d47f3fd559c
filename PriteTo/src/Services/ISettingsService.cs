/*
 * Hook that asks the platform to open its settings.
 */
namespace PriteTo.Services
{
    public interface ISettingsService
    {
        void OpenSettings();
    }
}
