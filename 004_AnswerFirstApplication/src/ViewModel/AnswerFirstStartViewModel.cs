/*
 * Supplies the commands that start and restart a race and keeps the shared start time.
 * StartCommand does its work in an asynchronous delegate call and posts a race-on message only
 * when it gets no parameter. That message carries a start time DelayTime milliseconds ahead.
 * ReStartCommand first posts race-off if no remote client is loaded, resets AnswerFirstViewModel,
 * then runs StartCommand with the same parameter.
 */
using AnswerFirst.Application.Commands;
using System;
using System.Globalization;
using System.Text;
using System.Timers;
using System.Windows.Input;

namespace AnswerFirst.Application.ViewModel
{
    public class AnswerFirstStartViewModel : ViewModelBase
    {
        /// <summary>
        /// 开始抢答指令
        /// </summary>
        public ICommand StartCommand
        {
            get
            {
                // A new RelayCommand is built on every get.
                return new RelayCommand(parameter =>
                {
                    Action<object> action = p =>
                    {
                        //遥控
                        if (p==null)
                        {
                            // A null parameter means a local start; e.g. if now is 5,000 ms since
                            // the epoch, startTime is 8,000, and id is a random double written as
                            // text.
                            Services.CommunicateService.Post("/classroomControl", new Model.AnswerFirst()
                            {
                                type = "Race",
                                on = true,
                                id = new Random().NextDouble().ToString(CultureInfo.InvariantCulture),
                                startTime = MilliTimeStamp(DateTime.Now) + DelayTime
                            });
                        }
                        MainWindowViewModel.IsAnswerFirstStarting = true;
                        AnswerStartTime = DateTime.Now;
                    };
                    // Exceptions thrown by the action come out of EndInvoke and are logged there
                    // instead of escaping the callback.
                    action.BeginInvoke(parameter, callback =>
                    {
                        try
                        {
                            action.EndInvoke(callback);
                        }
                        catch (Exception e)
                        {
                            Log.Logger.Error("发送开始抢答指令异常.", e);
                        }
                    }, null);
                });
            }
        }

        /// <summary>
        /// 重新抢答指令
        /// </summary>
        public ICommand ReStartCommand
        {
            get
            {
                return new RelayCommand(parameter =>
                {
                    if (AnswerFirstClientLoader.Instance.AnswerFirstClient==null)
                    {
                        HttpClient.Post("/classroomControl", new Model.AnswerFirst()
                        {
                            type = "Race",
                            on = false
                        }, Encoding.UTF8);
                    }
                    // The reset runs before StartCommand sets the flag and the new start time.
                    App.AnswerFirstViewModel.InitState();
                    StartCommand.Execute(parameter);
                });
            }
        }

        /// <summary>
        /// Milliseconds added to the current time to give a race's startTime.
        /// </summary>
        internal static int DelayTime = 3000;


        /// <summary>
        /// Set on each start, either here or by the IPC Start command in MainWindow.
        /// </summary>
        internal static DateTime AnswerStartTime { get; set; }

        private static long MilliTimeStamp(DateTime theDate)
        {
            // d1 has Unspecified kind and d2 is converted to UTC, so the tick difference is the
            // number of milliseconds since the Unix epoch; e.g. one second after the epoch in UTC
            // gives 1000.
            DateTime d1 = new DateTime(1970, 1, 1);
            DateTime d2 = theDate.ToUniversalTime();
            TimeSpan ts = new TimeSpan(d2.Ticks - d1.Ticks);
            return (long) ts.TotalMilliseconds;
        }
    }
}
