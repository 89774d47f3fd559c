/*
 * Base class for bindable objects: OnPropertyChanged raises PropertyChanged for the named
 * property, and does nothing while no handler is attached.
 */
using System.ComponentModel;

namespace PriteTo.Helpers
{
    public class INotifyUI : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
