using System;

namespace RandomCall.Application.ViewModel
{
    public class MainWindowViewModel
    {
        public static MainWindowViewModel Instance { get; } = new MainWindowViewModel();

        public event Action CloseViewEvent;

        /// <summary>
        /// Raised by a praise; the main window shows the praise popup.
        /// </summary>
        public event Action GreatViewEvent;

        public void CloseMainWindow() => CloseViewEvent?.Invoke();

        public void OnGreatView() => GreatViewEvent?.Invoke();
    }
}
