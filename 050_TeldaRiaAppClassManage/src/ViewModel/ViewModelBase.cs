/*
 * Derived view models call OnPropertyChanged from their setters, and InternalsVisibleTo opens
 * internals to the tests.
 */
using System.ComponentModel;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("TeldaRia.Tests")]

namespace TeldaRia.App.ClassManage.ViewModel
{
    /// <summary>
    /// Raises PropertyChanged for the bindings of the windows.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// WPF treats a null or empty name as a change of every property.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
