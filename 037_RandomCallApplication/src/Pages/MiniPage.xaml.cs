/*
 * Compact page shown after a pick. On load it slides the main window down over half a second to
 * sit 20 units above the work-area bottom, and it first stores the previous top. Its button opens
 * the result page at that stored height and restarts the roll call through the view model.
 */
using RandomCall.Application.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Navigation;

namespace RandomCall.Application.Pages
{
    /// <summary>
    /// MiniPage.xaml 的交互逻辑
    /// </summary>
    public partial class MiniPage : Page
    {
        /// <summary>
        /// Static, so the top from before the slide outlives this page instance; the next result
        /// page receives it through TopRecord.
        /// </summary>
        internal static double RandomResultTopRecord;

        public MiniPage()
        {
            InitializeComponent();
            Loaded += MiniPage_Loaded;
            DataContext = RandomCallViewModel.Instance;
        }

        private void MiniPage_Loaded(object sender, RoutedEventArgs e)
        {
            StartAnimation();
        }

        private void StartAnimation()
        {
            Window window = System.Windows.Application.Current.MainWindow;
            // Horizontal centring uses the window's actual width, so only Left moves here and Top
            // is left to the animation.
            window.Left = (SystemParameters.WorkArea.Width - window.ActualWidth) * 0.5;

            RandomResultTopRecord = window.Top;
            // For example, a work-area bottom of 1040 and a window height of 200 animate Top from
            // its current value to 820.
            DoubleAnimation animation = new DoubleAnimation
                {
                    From = window.Top,
                    To = SystemParameters.WorkArea.Bottom - window.ActualHeight - 20,
                    Duration = TimeSpan.FromSeconds(0.5),
                };
            // Removing the clock releases the animated value so later code can set Window.Top
            // directly. The final position is then written to Window.Top as its base value.
            animation.Completed += (s, e) =>
                {
                    var clock = s as AnimationClock;
                    clock?.Controller?.Remove();
                    window.Top = animation.To.Value;
                };
            window.BeginAnimation(Window.TopProperty, animation);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var randomResultPage=new RandomResult();
            randomResultPage.TopRecord = RandomResultTopRecord;
            var naviService = NavigationService.GetNavigationService(this);
            if (naviService!=null)
            {
                naviService.Navigate(randomResultPage);
            }

            // Runs after navigation is requested: it resets view-model state and starts a new
            // spin, and its null parameter also forwards the start to the remote client.
            RandomCallViewModel.Instance.ReStartRandomCommand.Execute(null);
        }
    }
}
