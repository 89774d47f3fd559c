/*
 * Hook that switches notification sound on or off.
 */
namespace PriteTo.Services
{
    public interface INotificationSound
    {
        void NotificationSound(bool isEnabled);
    }
}
