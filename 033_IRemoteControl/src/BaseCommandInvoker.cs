/*
 * Runs remote commands off a queue on one background thread and sends state messages to a local
 * HTTP node service. Callers add raw command strings with EnqueueCommand. The loop thread started
 * in the constructor takes them out in arrival order, hands each to the derived ExecuteCommand,
 * and logs any exception. Derived classes can turn a JSON command into a BaseInvokeStateManager
 * subtype with Parse and raise StateChanged through OnStateChanged. They report back with the
 * static Notify, which posts the message as UTF-8 JSON and treats an empty reply as success.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Text;
using log4net;
using Newtonsoft.Json;
using System.Threading;

namespace IRemoteControl
{
    /// <summary>
    /// 命令的处理类
    /// </summary>
    public abstract class BaseCommandInvoker
    {
        /// <summary>
        /// 命令的枚举类型
        /// 执行/取消
        /// </summary>
        public enum InvokeState
        {
            /// <summary>
            /// The aliases below share these two values, so a switch cannot have separate cases
            /// for, say, On and Ready, and ToString on either value may return any of its names.
            /// </summary>
            On = 1,

            Off = 2,

            // The names the invokers raise and their hosts read, each one of the two states.
            Executed = On, 准备好 = On, Ready = On, Set = On, Start = On, ProductionCacheShow_Cmd_Local = On,

            Close = Off, Closed = Off, Unset = Off, Stop = Off
        }

        /// <summary>
        /// 命令队列
        /// </summary>
        protected ConcurrentQueue<string> CommandQueue;

        /// <summary>
        /// 循环获取命令的线程
        /// </summary>
        private readonly Thread _loopCommandThread;

        /// <summary>
        /// 是否已释放资源
        /// </summary>
        protected bool IsDisposed;

        /// <summary>
        /// 构造函数
        /// </summary>
        protected BaseCommandInvoker()
        {
            // The queue must exist before the thread starts, since LoopCommand reads it at once.
            CommandQueue = new ConcurrentQueue<string>();
            _loopCommandThread = new Thread(LoopCommand)
            {
                IsBackground = true
            };
            // The thread starts during base construction, before any derived constructor body
            // runs. Being a background thread, it does not keep the process alive.
            _loopCommandThread.Start();
        }

        /// <summary>
        /// 执行具体命令的抽象方法(取值false/true)
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        protected abstract bool ExecuteCommand(string cmd);

        /// <summary>
        /// 数组队列命令
        /// </summary>
        /// <param name="cmd"></param>
        public virtual void EnqueueCommand(string cmd)
        {
            // Safe to call from any thread; the command runs later on the loop thread, not on the
            // caller's.
            CommandQueue.Enqueue(cmd);
        }

        /// <summary>
        /// 从命令队列中获取命令,并执行
        /// 循环线程获取数据
        /// </summary>
        protected virtual void LoopCommand()
        {
            // Runs until a derived class sets IsDisposed to true; nothing in this class sets it.
            while (!IsDisposed)
            {
                try
                {
                    string command;
                    // Commands are taken one at a time, so ExecuteCommand never runs for two
                    // commands at once.
                    if (CommandQueue.TryDequeue(out command))
                    {
                        // The result of ExecuteCommand is only printed, never acted on.
                        Console.WriteLine("远程命令:{0} 的执行结果:{1}", command, ExecuteCommand(command));
                    }
                    else
                        Thread.Sleep(1);
                }
                catch (Exception e)
                {
                    // Any exception from ExecuteCommand is logged and the loop goes on with the
                    // next command.
                    Log.Error("LoopCommand方法异常.", e);
                }
            }
        }

        /// <summary>
        /// 将命令反序列化为对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="cmd"></param>
        /// <returns></returns>
        protected virtual T Parse<T>(string cmd) where T : BaseInvokeStateManager
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(cmd);
            }
            catch (Exception e)
            {
                // Wraps any deserialization error with the raw command text, so callers get one
                // exception type.
                throw new Exception("反序列化命令:" + cmd + "时异常.", e);
            }
        }

        /// <summary>
        /// 状态改变后触发
        /// </summary>
        public event Action<InvokeState, string> StateChanged;

        /// <summary>
        /// 调用状态更改事件
        /// </summary>
        /// <param name="state"></param>
        /// <param name="parameter"></param>
        protected virtual bool OnStateChanged(InvokeState state, string parameter = null)
        {
            try
            {
                // Returns false if a handler throws. Handlers after the throwing one in the
                // delegate list are not called.
                if (StateChanged != null)
                    StateChanged(state, parameter);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 发送消息到node服务
        /// </summary>
        /// <param name="message">发送的消息信息</param>
        /// <param name="source">请求的url</param>
        /// <returns></returns>
        public static bool Notify(BaseInvokeStateManager message,
            string source = "/classroomControl")
        {
            try
            {
                // Null properties are left out of the JSON body.
                var settings = new JsonSerializerSettings {NullValueHandling = NullValueHandling.Ignore};
                // Serializes by the message's runtime type, so a subtype's own properties are
                // included.
                var playLoad = JsonConvert.SerializeObject(message, Formatting.None, settings);
                // UTF8编码
                Encoding encode = Encoding.UTF8;
                var payLoadBytes = encode.GetBytes(playLoad);
                using (var webClient = new System.Net.WebClient())
                {
                    webClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    //设置Url字段也就是提交服务器的地址
                    var url = "http://127.0.0.1:7017" + (source.StartsWith("/") ? source : "/" + source);
                    //上传对应的数据命令
                    var responseArray = webClient.UploadData(url, payLoadBytes);

                    //返回的response
                    string response = encode.GetString(responseArray);
                    // Only an empty response body counts as success; any text in it is logged and
                    // gives false.
                    if (string.IsNullOrEmpty(response))
                        return true;
                    Log.Error("请求:" + webClient.BaseAddress + " 参数:" + playLoad + " 服务器返回异常信息:" + response);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Connection failures and HTTP error statuses, which WebClient throws as
                // exceptions, end here and return false.
                Log.Error("发送消息到node服务期间异常:", ex);
                return false;
            }
        }

        /// <summary>
        /// log4ent的日志配置
        /// </summary>
        protected static ILog Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
    }
}
