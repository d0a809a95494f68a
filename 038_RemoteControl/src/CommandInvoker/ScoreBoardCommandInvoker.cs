/*
 * Handles scoreboard commands from the remote-control server and reports scoreboard state to the
 * classroom-control endpoint. EnqueueCommand keeps only text containing the quoted Teams key.
 * ExecuteCommand parses each command and uses showScoreBoad and teams to choose close, show or
 * score sync. Show and close consult the static StateMgr cache to skip repeated state changes, and
 * score syncs compare against the cached teams so DataReceived subscribers get only changed
 * scores. The *ToNode methods report local actions through Notify and, when it succeeds, replace
 * StateMgr with a fresh Lazy, discarding the cache.
 */
using IRemoteControl;
using RemoteControl.InvokeStateManager;
using System;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Threading;

namespace RemoteControl.CommandInvoker
{
    /// <summary>
    /// 计分板命令调用者，负责【计分板】模块接收来自遥控服务器命令的执行，以及从IScoreBoardClient接收(发送)命令.
    /// </summary>
    [Export(typeof(IScoreBoardClient))]
    [Export(typeof(BaseCommandInvoker))]
    public class ScoreBoardCommandInvoker : BaseCommandInvoker, IScoreBoardClient
    {
        /// <summary>
        /// Shared instance, set by the first scoreboard command seen in EnqueueCommand.
        /// </summary>
        private static ScoreBoardCommandInvoker _instance;
        /// <summary>
        /// 单例实例.
        /// </summary>
        public static ScoreBoardCommandInvoker Instance
        {
            get { return _instance; }
            set
            {
                lock (StateMgr)
                {
                    _instance = value;
                }
            }
        }

        #region[命令调用者核心逻辑]
        /// <summary>
        /// 提交待执行命令.
        /// </summary>
        /// <param name="cmd">命令</param>
        public override void EnqueueCommand(string cmd)
        {
            //非计分板命令，不加入队列.
            if (!cmd.Contains("\"Teams\""))
            {
                return;
            }
            if (Instance == null)
            {
                // Later invokers do not replace Instance but still queue their commands.
                Instance = this;
            }
            base.EnqueueCommand(cmd);
        }

        /// <summary>
        /// 执行命令.
        /// 执行成功返回true;否则返回false.
        /// </summary>
        /// <param name="cmd">待执行的命令.</param>
        protected override bool ExecuteCommand(string cmd)
        {
            Log.Info("ScoreBoardCommandInvoker截获命令:" + cmd);
            //具体调用逻辑...
            var state = this.Parse<ScoreBoardInvokeStateManager>(cmd);
            // showScoreBoad false closes, true without teams shows, and true with at least one
            // team syncs scores. A missing showScoreBoad matches none and falls through to return
            // true.
            if (IsCloseCommand(state))
            {
                //通知进程关闭计分板
                return this.CloseToMenuTool();
            }
            else if (IsShowCommand(state))
            {
                //通知进程展开计分板
                return this.ReadyToMenuTool();
            }
            else if (IsSyncScoreCommand(state))
            {
                //转发小组得分信息
                return NotifyScoreBoardProcessToSyncScore(state.teams);
            }
            Console.WriteLine(string.Format("线程:{0} 计分板模块命令执行成功.", Thread.CurrentThread.ManagedThreadId));
            return true;
        }
        #endregion

        #region[内部命令处理逻辑实现.]
        /// <summary>
        /// 检查是否为关闭命令.
        /// </summary>
        /// <param name="cmdObject">计分板命令</param>
        /// <returns>返回值表示是否为关闭命令.</returns>
        protected virtual bool IsCloseCommand(ScoreBoardInvokeStateManager cmdObject)
        {
            // A null showScoreBoad counts as neither open nor close.
            if (cmdObject.showScoreBoad != null)
                return !(bool)cmdObject.showScoreBoad;
            return false;
        }

        /// <summary>
        /// 检查是否为展开命令.
        /// </summary>
        /// <param name="cmdObject">计分板命令</param>
        /// <returns>返回值表示是否为展开命令.</returns>
        protected virtual bool IsShowCommand(ScoreBoardInvokeStateManager cmdObject)
        {
            if (cmdObject.showScoreBoad != null)
            {
                // An empty teams array counts the same as none, so ShowToNode's empty array reads
                // as a plain show.
                return ((bool)cmdObject.showScoreBoad) && (cmdObject.teams == null || cmdObject.teams.Length == 0);
            }
            return false;
        }

        /// <summary>
        /// 检查是否为刷新分数命令（展开且包含小组数据的命令）.
        /// </summary>
        /// <param name="cmdObject">计分板命令</param>
        /// <returns>返回值表示是否为刷新分数命令.</returns>
        protected virtual bool IsSyncScoreCommand(ScoreBoardInvokeStateManager cmdObject)
        {
            if (cmdObject.showScoreBoad != null)
            {
                return (bool)cmdObject.showScoreBoad && cmdObject.teams != null && cmdObject.teams.Length != 0;
            }
            return false;
        }


        /// <summary>
        /// 通知计分板程序开始展开.
        /// </summary>
        private bool ReadyToMenuTool()
        {
            // If the cache already says shown, returns true without raising the state change
            // again. Repeated show commands therefore fire OnStateChanged once until the cache is
            // reset.
            if (StateMgr.Value.showScoreBoad != null)
            {
                if ((bool)StateMgr.Value.showScoreBoad)
                {
                    return true;
                }
            }
            var result = this.OnStateChanged(InvokeState.Set,null);
            // Caches whether the open succeeded. A failed open leaves false, so the next show
            // tries again.
            StateMgr.Value.showScoreBoad = result;
            Logger.Log.Info(string.Format("【计分板】.【准备】.已通知教师端启动窗口.{0}", result));
            Console.WriteLine(string.Format("【计分板】.【准备】.已通知教师端启动窗口.{0}",result));
            return result;
        }

        /// <summary>
        /// 关闭计分板.
        /// </summary>
        private bool CloseToMenuTool()
        {

            //关闭计分板.
            try
            {
                if (StateMgr.Value.showScoreBoad != null)
                {
                    // Negating a bool? yields a bool?; the check above keeps null out of the cast.
                    if ((bool)!StateMgr.Value.showScoreBoad)
                    {
                        return true;
                    }
                }
                bool result = this.OnStateChanged(InvokeState.Unset,null);
                // Stores the inverse of the result: a successful close caches false, and a failed
                // one caches true so a later close is attempted again.
                StateMgr.Value.showScoreBoad = !result;
                Logger.Log.Info(string.Format("【计分板】.已通知教师端关闭窗口.通知结果:{0}", result));
                Console.WriteLine(string.Format("【计分板】.已通知教师端关闭窗口.通知结果:{0}", result));
                return result;
                
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【计分板】.通知教师端关闭窗口时异常.", ex);
                return false;
            }
        }

        public event Action<string> DataReceived;

        protected virtual void OnDataReceived(string json)
        {
            try
            {
                // Exceptions from subscribers are swallowed, so a failing handler does not make
                // the sync report failure.
                if (DataReceived != null)
                    DataReceived(json);
            }
            catch
            {
            }
        }
        #endregion

        #region[转发小组得分信息]

        /// <summary>
        /// 通知计分板程序更新得分.
        /// 已有得分记录时只传输得分发生变化的小组.
        /// </summary>
        private bool NotifyScoreBoardProcessToSyncScore(TeamInfo[] teams)
        {
            // Null teams throws before the try, so the exception propagates instead of the method
            // returning false.
            if (teams == null) throw new ArgumentNullException("teams");

            try
            {
                string serializedTeams = string.Empty;
                // With cached teams, only changed scores are sent. Example: cached [{tid 1, score
                // 3}, {tid 2, score 5}] and new [{1, 3}, {2, 6}, {3, 0}] give [{tid 2, cached
                // name, score 6}]. tid 3 has no cached match and is not sent.
                if (StateMgr.Value.teams != null && StateMgr.Value.teams.Length > 0)
                {
                    //先check增量.
                    var change =
                        from old in StateMgr.Value.teams
                        join n in teams on old.tid equals n.tid into matches
                        from e in matches
                        where old.score != e.score
                        select new TeamInfo
                        {
                            tid = old.tid,
                            name = old.name,
                            score = e.score
                        };

                    // Nothing changed: returns before raising DataReceived and before the cache is
                    // replaced.
                    if (!change.Any())
                    {
                        return true;
                    }
                    serializedTeams = Newtonsoft.Json.JsonConvert.SerializeObject(change.ToArray());
                }
                else
                {
                    // No cached teams, for example right after a reset, so the full array is sent.
                    serializedTeams = Newtonsoft.Json.JsonConvert.SerializeObject(teams);
                }

                this.OnDataReceived(serializedTeams);
                
                Logger.Log.Info("【计分板】.已通知计分板进程同步小组得分." + serializedTeams);
                Console.WriteLine("【计分板】.已通知计分板进程同步小组得分." + serializedTeams);
                
                // The whole incoming array becomes the baseline for the next comparison.
                StateMgr.Value.teams = teams;
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log.Error("【计分板】.通知教师端评分时异常.", ex);
                return false;
            }
        }
        #endregion

        #region[计分板模块对外开放接口实现.]
        /// <summary>
        /// Static, so all instances share one cache. Replacing the Lazy discards the cached state;
        /// a new default-constructed object is created on next access.
        /// </summary>
        protected static Lazy<ScoreBoardInvokeStateManager> StateMgr = new Lazy<ScoreBoardInvokeStateManager>();//由于客户端标识的变化，但是计分板的单一性，导致存在触发切换反复.

        /// <summary>
        /// 关闭与屏幕广播(pc白板)互斥的控件.
        /// 通知中控关闭控件，并设置本地状态信息.
        /// 调用本方法将会触发DataRecived事件，触发的事件将关闭与屏幕广播(pc白板)互斥的控件.
        /// 与屏幕广播(pc白板)控件调用设置本地状态信息时设置参数为False一致.
        /// </summary>
        public bool CloseToNode(TeamInfo[] teams)
        {
            // Sends showScoreBoad false with the teams. Only a successful Notify resets the local
            // cache.
            var result = Notify(new ScoreBoardInvokeStateManager { showScoreBoad = false, teams = teams }, "/classroomControl");
            if (result)
            {
                StateMgr = new Lazy<ScoreBoardInvokeStateManager>();
                 return true;
            }
            return false;
            
        }

        /// <summary>
        /// 开启与屏幕广播(pc白板)互斥的控件.
        /// 通知中控开启控件，并设置本地状态信息.
        /// 调用本方法将会触发DataRecived事件，触发的事件将开启与屏幕广播(pc白板)互斥的控件.
        /// 与屏幕广播(pc白板)控件调用设置本地状态信息时设置参数为True一致.
        /// </summary>
        public bool ShowToNode()
        {
            // The empty teams array makes the message a plain show under IsShowCommand's rules.
            var result = Notify(new ScoreBoardInvokeStateManager { showScoreBoad = true, teams = new TeamInfo[] { } }, "/classroomControl");
            if (result)
            {
                //防止【计分板】重启造成的状态不一致,所以重置计分板对象.
                StateMgr = new Lazy<ScoreBoardInvokeStateManager>();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 同步小组得分信息到中控服务器.
        /// 调用本方法将会触发DataRecived事件，触发的事件将关闭与屏幕广播(pc白板)互斥的控件.
        /// 与屏幕广播(pc白板)控件调用设置本地状态信息时设置参数为True一致.
        /// </summary>
        public bool SyncTeamsToNode(TeamInfo[] teams)
        {
            // showScoreBoad true with teams is the shape IsSyncScoreCommand recognizes. After a
            // successful Notify the cache is reset, so the next incoming sync sends the full
            // array.
            var result = Notify(new ScoreBoardInvokeStateManager { showScoreBoad = true, teams = teams }, "/classroomControl");
            if (result)
            {
                //防止【计分板】重启造成的状态不一致,所以重置计分板对象.
                StateMgr = new Lazy<ScoreBoardInvokeStateManager>();
                return true;
            }
            return false;
        }
        #endregion
    }
}
