/*
 * Subclasses call RaisePropertyChanged with a property's name to notify bindings; with no
 * subscriber the call does nothing.
 */
using System.ComponentModel;

namespace AnswerFirst.Application.ViewModel
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
