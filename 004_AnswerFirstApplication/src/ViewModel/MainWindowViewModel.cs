using System;

namespace AnswerFirst.Application.ViewModel
{
    public class MainWindowViewModel
    {
        public static MainWindowViewModel Instance { get; } = new MainWindowViewModel();

        /// <summary>
        /// A round has been started (locally or by the remote Start); SecondPage starts one only
        /// when none is.
        /// </summary>
        public static bool IsAnswerFirstStarting { get; set; }

        public event Action CloseViewEvent;
        public event Action GreatViewEvent;

        public void CloseMainWindow() => CloseViewEvent?.Invoke();

        public void OnGreatView() => GreatViewEvent?.Invoke();
    }
}
