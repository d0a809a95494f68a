/*
 * Keeps one shared countdown. The elapsed time is the milliseconds already counted plus a
 * stopwatch, and a thread-pool timer refreshes TimeText five times a second and finishes the count
 * when the span runs out. Start, Pause and Reset change the timing under _sync. Those calls, and
 * SetMute and SetVisible, report the new state through the client when one is loaded. OnIpcCommand
 * applies a remote state without reporting it. Start does nothing until SetLifeSpan or a remote
 * command has given a span.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using IRemoteControl;
using Newtonsoft.Json.Linq;

[assembly: InternalsVisibleTo("TeldaRia.Tests")]

namespace Countdown_V2.ViewModel
{
    /// <summary>
    /// The countdown both windows show: a span of minutes and seconds counts down and is paused,
    /// resumed, finished, muted and shown in the main or the mini window. Local changes are
    /// reported to node through ICountdownClient; the remote control's commands, which 038 passes
    /// on over IPC, are applied as they come and not reported back.
    /// </summary>
    public class CountdownViewModel : INotifyPropertyChanged
    {
        public static CountdownViewModel Instance { get; } = new CountdownViewModel();

        private readonly object _sync = new object();
        private readonly Stopwatch _watch = new Stopwatch();
        private readonly Timer _timer;
        /// <summary>
        /// _elapsedBefore is the elapsed time when the watch last restarted, and the watch adds
        /// what has passed since. _startTime and _pausedTime are UTC ticks sent to node.
        /// </summary>
        private long _elapsedBefore, _startTime, _pausedTime;
        private string _minutes, _seconds, _visibility = "Visible";
        private bool _isRunning, _isPaused, _isFinished, _mute, _isMiniFading;

        private CountdownViewModel()
        {
            // Created with no due time, so it stays idle until Run calls Change.
            _timer = new Timer(s => Tick());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            // Raises only on a real change; CallerMemberName supplies the property name.
            if (Equals(field, value)) return;
            field = value;
            Raise(name);
        }

        private void Raise(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        private static ICountdownClient Client => CountdownClientLoader.Instance.CountdownClient;

        public List<string> MinuteSource => CountdownConfig.MinuteSource();
        public List<string> SecondSource => CountdownConfig.SecondSource();
        public string Minutes { get { return _minutes; } private set { Set(ref _minutes, value); } }
        public string Seconds { get { return _seconds; } private set { Set(ref _seconds, value); } }

        /// <summary>
        /// In milliseconds, as the remote control counts.
        /// </summary>
        public long LifeSpan { get; private set; }
        /// <summary>
        /// Capped at LifeSpan so the display never drops below zero before Finish runs. While held,
        /// the watch is reset and this is just _elapsedBefore.
        /// </summary>
        public long ElapsedTime => Math.Min(LifeSpan, _elapsedBefore + _watch.ElapsedMilliseconds);

        public string TimeText
        {
            get
            {
                // Rounded up to whole seconds. With LifeSpan 90000 and 500 ms elapsed, 89.5
                // becomes 90 and shows 01:30; at 1000 ms it shows 01:29.
                var left = (long)Math.Ceiling((LifeSpan - ElapsedTime) / 1000d);
                return string.Format("{0:00}:{1:00}", left / 60, left % 60);
            }
        }

        public bool IsRunning { get { return _isRunning; } private set { Set(ref _isRunning, value); } }
        public bool IsPaused { get { return _isPaused; } private set { Set(ref _isPaused, value); } }
        public bool IsFinished { get { return _isFinished; } private set { Set(ref _isFinished, value); } }
        public bool Mute { get { return _mute; } private set { Set(ref _mute, value); } }

        /// <summary>
        /// "Visible" for the main window, "Mini" for the mini window.
        /// </summary>
        public string Visibility { get { return _visibility; } private set { Set(ref _visibility, value); } }

        /// <summary>
        /// The mini window fades when it was chosen here, not when it restores the main one.
        /// </summary>
        public double MiniOpacity => _isMiniFading ? 0.6 : 1;

        private bool On => IsRunning || IsPaused;

        public void SetLifeSpan(string minutes, string seconds)
        {
            lock (_sync)
            {
                // "2" and "30" give (120 + 30) * 1000 = 150000 ms. Convert.ToInt64 throws on text
                // that is not a number.
                SetSpan((Convert.ToInt64(minutes) * 60 + Convert.ToInt64(seconds)) * 1000);
                Hold(0, false);
                // Any count stops at zero elapsed, and the cleared start makes the next Run stamp
                // a new one.
                _startTime = 0;
            }
        }

        public void Ready() => Client?.ReadyToNode(LifeSpan, false);

        /// <summary>
        /// Starts, resumes, or after the end starts again.
        /// </summary>
        public void Start()
        {
            lock (_sync)
            {
                // A running count is left alone, and nothing starts without a span.
                if (IsRunning || LifeSpan <= 0) return;
                // After the end the count starts again from zero; otherwise it resumes from the
                // held elapsed time.
                Run(IsFinished ? 0 : ElapsedTime);
                Client?.SetRunningStateToNode(_startTime, LifeSpan, ElapsedTime, _pausedTime, Mute, true);
            }
        }

        public void Pause()
        {
            lock (_sync)
            {
                if (!IsRunning) return;
                // ElapsedTime is read before Hold resets the watch, so the pause keeps the time
                // counted so far.
                Hold(ElapsedTime, true);
                Client?.SetPauseStateToNode(_startTime, _pausedTime, ElapsedTime, LifeSpan, Mute, true);
            }
        }

        public void Reset()
        {
            lock (_sync)
            {
                Hold(0, false);
                _startTime = 0;
            }
            Ready();
        }

        public void SetMute(bool mute)
        {
            Mute = mute;
            Client?.SetMuteToNode(mute, ElapsedTime, LifeSpan, On, Visibility == "Mini", _startTime, _pausedTime);
        }

        public void SetVisible(string visibility, bool fading)
        {
            _isMiniFading = fading;
            // MiniOpacity reads a plain field, so its change has to be raised by hand.
            Raise("MiniOpacity");
            Visibility = visibility;
            Client?.SetVisibilityToNode(visibility == "Mini" ? IRemoteControl.Visibility.MiniView : IRemoteControl.Visibility.DefaultView, ElapsedTime, LifeSpan, Mute, _startTime, On, IsPaused);
        }

        public void Close() => Client?.CloseToNode(Mute, false);

        /// <summary>
        /// A command from the remote control (038 sends the phone's CountDown message, up to three
        /// times: for the state, the window and the mute).
        /// </summary>
        public void OnIpcCommand(string command)
        {
            var client = Client;
            if (client == null) return;
            var message = JObject.Parse(command);
            // A missing lifeSpan or elapsedTime counts as 0; JObject.Parse throws on text that is
            // not JSON.
            long lifeSpan = (long?)message["lifeSpan"] ?? 0, elapsed = (long?)message["elapsedTime"] ?? 0;
            lock (_sync)
            {
                // Only the first matching state is applied, and a command that matches none leaves
                // the timing unchanged.
                if (client.IsFinishedCommand(command)) { SetSpan(lifeSpan); Finish(); }
                else if (client.IsPauseStateCommand(command)) { SetSpan(lifeSpan); Hold(elapsed, true); }
                else if (client.IsRunningStateCommand(command)) { SetSpan(lifeSpan); Run(elapsed); }
            }
            // The window and the mute are taken from every command, even one that carries no
            // state.
            Visibility = client.IsMiniCommand(command) ? "Mini" : "Visible";
            Mute = client.IsMuteTrue(command);
        }

        private void SetSpan(long lifeSpan)
        {
            LifeSpan = lifeSpan;
            // 150000 ms gives Minutes "2" and Seconds "30".
            Minutes = (lifeSpan / 60000).ToString();
            Seconds = (lifeSpan / 1000 % 60).ToString();
        }

        private void Run(long elapsed)
        {
            // Stamped only on the first run since a reset, so a resume keeps the original start.
            if (_startTime == 0) _startTime = DateTime.UtcNow.Ticks;
            _elapsedBefore = elapsed;
            _watch.Restart();
            IsPaused = IsFinished = false;
            IsRunning = true;
            // Ticks at once, then every 200 ms.
            _timer.Change(0, 200);
        }

        private void Hold(long elapsed, bool paused)
        {
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
            _watch.Reset();
            _elapsedBefore = elapsed;
            if (paused) _pausedTime = DateTime.UtcNow.Ticks;
            IsRunning = IsFinished = false;
            IsPaused = paused;
            Raise("TimeText");
        }

        private void Finish()
        {
            // Holding at LifeSpan makes TimeText read 00:00.
            Hold(LifeSpan, false);
            IsFinished = true;
        }

        private void Tick()
        {
            lock (_sync)
            {
                if (!IsRunning) return;
                Raise("TimeText");
                if (ElapsedTime < LifeSpan) return;
                Finish();
                // Only a count that runs out here is reported as finished.
                Client?.SetFinishStateToNode(LifeSpan, LifeSpan, Mute, true);
            }
        }
    }
}
