/*
 * Hook that hands a timer count, as text, to the platform.
 */
namespace PriteTo.Services
{
    public interface ISharedPref
    {
        void TimerCount(string count);
    }
}
