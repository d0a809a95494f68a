using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Input;
using AnswerFirst.Application.Commands;
using AnswerFirst.Application.Model;
using EventSource4Net;
using IRemoteControl;
using Newtonsoft.Json;

namespace AnswerFirst.Application.ViewModel
{
    /// <summary>
    /// The class context of the start parameter and the round as node relays it on
    /// /messages/admin: a Race with a startTime and no winner starts a round (whoever started it),
    /// the first Race of that round that names a winner gives the student who answered first.
    /// </summary>
    public class AnswerFirstViewModel : ViewModelBase
    {
        public static string RemoteParameter { get; set; }
        public static int MainProcessId { get; set; }

        public List<Student> StudentList { get; set; }
        public string ClassId { get; set; }
        public string ClassName { get; set; }
        public string UserDir { get; set; }
        public string grade_level { get; set; }
        public string grade_level_id { get; set; }
        public string subject { get; set; }
        public string subject_id { get; set; }
        public string TeacherId { get; set; }
        public string TeacherName { get; set; }

        /// <summary>
        /// On 127.0.0.1, while HttpClient posts to localhost: the long-lived stream does not hold up
        /// the posts (two connections per host).
        /// </summary>
        private readonly EventSource _events = new EventSource(new Uri("http://127.0.0.1:7017/messages/admin"), 1000);
        private UserInfo _winner;
        private bool _isEvaluated;

        public AnswerFirstViewModel()
        {
            _events.EventReceived += (s, e) => OnRace(e.Message.Data);
            _events.Start(CancellationToken.None);
        }

        public string Id { get; private set; }
        public long StartTime { get; private set; }

        public UserInfo Winner
        {
            get { return _winner; }
            private set { _winner = value; RaisePropertyChanged("Winner"); }
        }

        /// <summary>
        /// Set while the praise shows (GreatWindow clears it when it hides), so a praise counts once.
        /// </summary>
        public bool IsEvaluated
        {
            get { return _isEvaluated; }
            set { _isEvaluated = value; RaisePropertyChanged("IsEvaluated"); }
        }

        private void OnRace(string data)
        {
            Model.AnswerFirst race;
            try { race = JsonConvert.DeserializeObject<Model.AnswerFirst>(data); }
            catch (JsonException) { return; }
            if (race?.type != "Race" || !race.on) return;
            if (race.winner == null && race.startTime > 0)
            {
                Id = race.id;
                StartTime = race.startTime.Value;
                InitState();
            }
            else if (race.winner != null && race.id == Id && Winner == null)
            {
                Winner = race.winner;
            }
        }

        public void InitState()
        {
            Winner = null;
            IsEvaluated = false;
        }

        /// <summary>
        /// Praises the winner; a local praise (null parameter) is also sent to node, a remote one
        /// ("FromRemoteControl") came from there.
        /// </summary>
        public ICommand EvaluateCommand
        {
            get
            {
                return new RelayCommand(parameter =>
                {
                    var local = string.IsNullOrEmpty(parameter?.ToString());
                    if (IsEvaluated || local && Winner == null) return;
                    IsEvaluated = true;
                    MainWindowViewModel.Instance.OnGreatView();
                    if (local)
                    {
                        AnswerFirstClientLoader.Instance.AnswerFirstClient?.EvaluateToNode(Id, StartTime, Winner.uid, Winner.uname, 1);
                    }
                });
            }
        }
    }
}
