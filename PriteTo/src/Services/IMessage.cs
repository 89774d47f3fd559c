/*
 * Hook for showing the user a long-duration text message.
 */
namespace PriteTo.Services
{
    public interface IMessage
    {
        void LongAlert(string message);
    }
}
