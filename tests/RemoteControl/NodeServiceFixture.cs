/*
 * Shared by every class in the NodeService collection: it starts the node service, composes
 * RemoteControl with MEF, and wires every imported invoker plus the Admin queue to the handler's
 * CommandReceived before listening. The constructor returns only after a Join posted to the node
 * has reached the StudentUpdate invoker, so tests begin with a working path. Post, WaitFor and
 * PortOpen are static helpers that the test classes import, and Dispose stops the node and waits
 * for the port to close.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using IRemoteControl;
using Xunit;

namespace TeldaRia.Tests.RemoteCommands
{
    /// <summary>
    /// Starts the node stand-in through 026 (it listens on 7017, which 033/038 hard-wire) and
    /// composes RemoteControl the way its hosts' loaders do (036/082 RemoteControlLoader: handler,
    /// default and "mobileTeaching" invokers, every invoker's EnqueueCommand on CommandReceived).
    /// </summary>
    public class NodeServiceFixture : IDisposable
    {
        public readonly NodeService.NodeService Node = new NodeService.NodeService();
        /// <summary>
        /// Collects every command the handler receives, in arrival order; tests search it for
        /// outgoing messages.
        /// </summary>
        public readonly ConcurrentQueue<string> Admin = new ConcurrentQueue<string>();

        [Import] public IRemoteCommandHandler Handler { get; set; }
        [ImportMany(typeof(BaseCommandInvoker))] public List<BaseCommandInvoker> Invokers { get; set; }
        /// <summary>
        /// Only invokers exported under the "mobileTeaching" contract name.
        /// </summary>
        [ImportMany("mobileTeaching", typeof(BaseCommandInvoker))] public List<BaseCommandInvoker> MobileTeaching { get; set; }

        public NodeServiceFixture()
        {
            // The node must be up before the handler starts listening to it.
            StartNode();
            new CompositionContainer(new AssemblyCatalog(Assembly.Load("RemoteControl"))).ComposeParts(this);
            // Invokers and MobileTeaching are both subscribed, so every command reaches all
            // invokers.
            Invokers.Concat(MobileTeaching).ToList().ForEach(m => Handler.CommandReceived += m.EnqueueCommand);
            Handler.CommandReceived += Admin.Enqueue;
            Handler.ListenRemoteCommand();
            WaitListening();
        }

        public static string Script()
        {
            // Walks up from the base directory until a folder holds the script, and throws once
            // the root has been passed.
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            {
                var f = Path.Combine(d.FullName, "stubs", "node-service", "node-service.js");
                if (File.Exists(f)) return f;
            }
            throw new FileNotFoundException("node-service.js");
        }

        public void StartNode()
        {
            // The start is run on a task only so that 20 seconds can bound it.
            Assert.True(Task.Run(() => Node.StartNodeService("/usr/bin/node", Script(), "127.0.0.1")).Wait(20000));
        }

        public static bool PortOpen(int port = 7017)
        {
            // A successful connect means something listens on the port; a refused one throws and
            // gives false.
            try { using (var c = new TcpClient()) { c.Connect("127.0.0.1", port); return true; } }
            catch (SocketException) { return false; }
        }

        /// <summary>
        /// Takes the first invoker whose ToString contains the name, searching Invokers before
        /// MobileTeaching.
        /// </summary>
        public BaseCommandInvoker Invoker(string name) =>
            Invokers.Concat(MobileTeaching).First(bci => bci.ToString().Contains(name));

        public static void Post(string path, string json)
        {
            // Each post must get an empty response body.
            using (var wc = new WebClient()) Assert.Equal("", wc.UploadString("http://127.0.0.1:7017" + path, json));
        }

        /// <summary>Posts a student Join until the handler's SSE stream carries it.</summary>
        public void WaitListening()
        {
            var got = new ManualResetEventSlim();
            Action<string> h = s => { if (s.Contains("Join")) got.Set(); };
            ((IStudentUpdate)(object)Invoker("StudentUpdate")).DataReceived += h;
            // Reposts the probe Join up to 75 times with 200 ms waits, about 15 seconds in all.
            for (int i = 0; i < 75 && !got.IsSet; i++)
            {
                Post("/classroomControl", "{\"type\":\"Join\",\"uid\":\"probe\",\"uname\":\"probe\"}");
                got.Wait(200);
            }
            ((IStudentUpdate)(object)Invoker("StudentUpdate")).DataReceived -= h;
            Assert.True(got.IsSet, "node relays to /messages/admin");
        }

        /// <summary>Waits for cond, at most ms; with pump, the calling thread's window messages are handled meanwhile.</summary>
        public static bool WaitFor(Func<bool> cond, int ms = 15000, bool pump = false)
        {
            // Checks every 20 ms until cond holds or ms elapse; with pump, window messages are
            // handled between checks.
            for (var end = DateTime.Now.AddMilliseconds(ms); !cond() && DateTime.Now < end; Thread.Sleep(20))
                if (pump) System.Windows.Forms.Application.DoEvents();
            // The final check makes the result reflect cond at return, even if the deadline has
            // passed.
            return cond();
        }

        public void Dispose()
        {
            Node.StopNodeService();
            // Waits up to 5 seconds for the port to close so a later start does not find it in
            // use.
            WaitFor(() => !PortOpen(), 5000);
        }
    }

    /// <summary>
    /// One fixture instance is shared across the collection, and its classes do not run in
    /// parallel, since they share the node and the port.
    /// </summary>
    [CollectionDefinition("NodeService", DisableParallelization = true)]
    public class NodeServiceCollection : ICollectionFixture<NodeServiceFixture> { }
}
