using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace IXNETEC.Business
{
    /// <summary>
    /// Base of the business objects that views subscribe to (PropertyWeakSubscription).
    /// </summary>
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged with the property's name on every set, also
        /// when the value is the same: the Trigger* properties are events, set to the same value
        /// again and again, and each set must reach the view.
        /// </summary>
        protected void Set<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            storage = value;

            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
