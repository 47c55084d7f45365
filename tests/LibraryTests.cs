using System;
using System.IO;
using System.Linq;
using System.Threading;
using _veltavo.org.messaging;
using _veltavo.org.util;
using _veltavo.org.util.Cache;
using Xunit;

namespace Tests
{
    public class LibraryTests
    {
        const string Headers = "From: Jane Doe <jane@example.org>\r\nTo: bob@example.org\r\nSubject: Meeting\r\n" +
                               "Received: from a\r\n by b\r\nReceived: from c\r\n";

        [Fact]
        public void HeaderSectionsFillFieldsAndAddress()
        {
            var m = new LocalMessage(Headers, "Hello", "body", null);
            Assert.Equal("Hello", m["SUBJECT"]);        // the explicit subject wins over the header
            Assert.Equal("Jane Doe <jane@example.org>", m["FROM"]);
            Assert.Equal("jane@example.org", m.FromAdress);
            Assert.Equal("bob@example.org", m.To);
            Assert.Equal("from a by b\nfrom c", m["received"]);
            Assert.Contains("Received", m.getHeaders().Cast<string>());
            Assert.Null(new LocalMessage(null, null, "b", null).getHeaders());
        }

        [Fact]
        public void StrongHashIsStableAndIdentifiesTheMail()
        {
            var a = new LocalMessage(Headers, "S", "body", null);
            var b = new LocalMessage(Headers, "S", "body", null);
            var c = new LocalMessage(Headers, "S", "other", null);
            Assert.Equal(32, a.GetStrongHashCode().Length);
            Assert.Equal(a.GetStrongHashCode(), b.GetStrongHashCode());
            Assert.Equal(a, b);
            Assert.NotEqual(a, c);
        }

        [Fact]
        public void CacheSurvivesReopen()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cache");
            var cache = new Cache(file);
            cache["http://x.org"] = new HRefEntry("d1", "d2");
            cache.close();
            cache = new Cache(file);
            Assert.Equal("d1", cache["http://x.org"].Data);
            Assert.Null(cache["http://y.org"]);
            cache.close();
            File.Delete(file);
        }

        [Fact]
        public void WorkQueueProcessesItsItems()
        {
            var queue = new WorkQueue("test");
            int sum = 0;
            var done = new CountdownEvent(3);
            queue.OnWork += (remaining, item) => { Interlocked.Add(ref sum, (int)item); done.Signal(); };
            queue.Enqueue(1); queue.Enqueue(2); queue.Enqueue(3);
            Assert.True(done.Wait(10000));
            Assert.Equal(6, sum);
        }

        // newWork's interrupt may land while the loop recovers from a failed item: the worker goes on.
        [Fact]
        public void AWorkerInterruptedWhileRecoveringFromAFailureGoesOnWorking()
        {
            var queue = new WorkQueue("recovering");
            var thread = (Thread)Fixture.Field(queue, "worker", typeof(Worker));
            var inItem = new ManualResetEventSlim();
            var fail = new ManualResetEventSlim();
            var later = new ManualResetEventSlim();
            bool thrown = false;
            queue.OnWork += (remaining, item) =>
            {
                if ((string)item == "later") { later.Set(); return; }
                inItem.Set();
                fail.Wait();
                thrown = true;
                throw new ApplicationException("the item failed");
            };
            queue.Enqueue("first");
            Assert.True(inItem.Wait(10000));
            lock (queue)                                    // the status lock, which the recovery takes
            {
                fail.Set();
                var until = DateTime.Now.AddSeconds(10);
                while (!(thrown && (thread.ThreadState & ThreadState.WaitSleepJoin) != 0) && DateTime.Now < until) Thread.Sleep(1);
                thread.Interrupt();                         // as newWork interrupts a worker that is not running
            }
            queue.Enqueue("later");
            Assert.True(later.Wait(10000));
        }
    }
}
