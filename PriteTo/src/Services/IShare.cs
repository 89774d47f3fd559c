/*
 * Hook for sharing a titled URL, or sending a message through one app chosen by its package name.
 */
namespace PriteTo.Services
{
    public interface IShare
    {        
        void Show(string title, string url);
        void ShareWithApp(string packageName, string message);
    }
}
