using System.ComponentModel;

namespace TeldaRia.Core.Control
{
    /// <summary>
    /// 通知基类: the base of view models that announce their property changes.
    /// </summary>
    public class Notice : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
