/*
 * Serves a fixed update notice over HTTP on a loopback port and checks how UpdateInfo reads it. A
 * background thread answers every request with the same XML until the listener stops. A client one
 * version behind must see the update and its message, change list and global message. A client on
 * the announced version must see no update.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using renraVia.org.jcCore.update;
using Xunit;

namespace Tests
{
    public class UpdateTests
    {
        const string Notice = "<renravia><version type=\"NORMAL\"><major>2</major><minor>1</minor><build>0</build><revision>5</revision>" +
                              "<message>Get it</message><changes title=\"News\"><change type=\"fix\">crash</change></changes></version>" +
                              "<message type=\"INFO\">hello</message></renravia>";

        [Fact]
        public void NoticeOnLoopbackAnnouncesOnlyANewerVersion()
        {
            // Port 0 lets the system choose a free port; the probe is stopped at once to release
            // it for HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string url = "http://127.0.0.1:" + port + "/update.xml";
            var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // The thread is marked as background so it cannot keep the test process alive.
            // Stopping the listener makes GetContext throw, which ends the loop.
            new Thread(() => {
                try {
                    while (true) {
                        var ctx = server.GetContext();
                        byte[] body = Encoding.ASCII.GetBytes(Notice);
                        ctx.Response.ContentType = "text/xml";
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                        ctx.Response.Close();
                    }
                } catch (Exception) { }           // the listener was stopped
            }) { IsBackground = true }.Start();
            try
            {
                var older = new UpdateInfo(new Version(1, 0, 0, 0), url);
                Assert.Null(older.Exception);
                Assert.True(older.HasUpdate);
                Assert.Equal(new Version(2, 1, 0, 5), older.Version);
                Assert.Equal("Get it", older.Message);
                // Each change is written as "type:text" and ends with a newline.
                Assert.Equal("fix:crash\n", older.Changes);
                Assert.Equal("hello", older.GlobalMessage);
                // When the running version equals the notice, HasUpdate is false.
                Assert.False(new UpdateInfo(new Version(2, 1, 0, 5), url).HasUpdate);
            }
            finally { server.Stop(); }
        }
    }
}
