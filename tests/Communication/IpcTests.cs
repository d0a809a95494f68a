/*
 * Checks that a message sent by IpcClient reaches an IpcServer that listens on the same module and
 * port names. The client uses a different application name. Send should return "true", the
 * server's DataReceived handler should receive the same text within 5 s, and both ends are closed
 * even if an assertion fails.
 */
using System.Threading;
using Communication.Impl;
using Xunit;

namespace TeldaRia.Tests.Communication
{
    public class IpcTests
    {
        [Fact]
        public void SentMessageReachesServerOnSameChannel()
        {
            var server = new IpcServer();
            var client = new IpcClient();
            string received = null;
            var arrived = new ManualResetEventSlim();
            server.DataReceived += m => { received = m; arrived.Set(); };
            server.Listen("TestApp", "TestModule", "TestPort");
            try
            {
                client.Connect("TestAppClient", "TestModule", "TestPort");
                Assert.Equal("true", client.Send("hello"));
                Assert.True(arrived.Wait(5000));
                Assert.Equal("hello", received);
            }
            finally
            {
                client.Close();
                server.Close();
            }
        }
    }
}
