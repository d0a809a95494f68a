using System;
using System.Windows;
using System.Windows.Threading;

namespace RandomCall.Application
{
    /// <summary>
    /// The praise popup; it closes itself after 2 s.
    /// </summary>
    public partial class GreatWindow : Window
    {
        public GreatWindow()
        {
            InitializeComponent();
            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
            timer.Tick += (s, e) => { timer.Stop(); Close(); };
            Loaded += (s, e) => timer.Start();
        }
    }
}
