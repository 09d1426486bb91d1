using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// The tests share the service singleton, the log folder and the thread pool's limits.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Brarolix.Dalvazo.Adapter.Tests
{
    public class WinServiceTests
    {
        const string Starting = "01.超眸开始启动服务", Started = "02.超眸服务启动成功";
        const string Stopping = "01.超眸开始停止服务", Stopped = "02.超眸服务停止";

        class TestService : WinService
        {
            public void CallOnStart() { OnStart(new string[0]); }
            public void CallOnStop() { OnStop(); }
        }

        readonly string logDir = Path.Combine(Path.GetDirectoryName(typeof(LogHelper).Assembly.Location), "Log");
        readonly TestService service = new TestService();

        public WinServiceTests()
        {
            if (Directory.Exists(logDir))
                Directory.Delete(logDir, true);
        }

        // The message of each log line, oldest first, with time and level cut off.
        string[] Messages()
        {
            if (!Directory.Exists(logDir))
                return new string[0];
            return Directory.GetFiles(logDir).OrderBy(f => f).SelectMany(ReadLines)
                .Select(l => l.Substring(l.IndexOf("] ") + 2)).ToArray();
        }

        // Leaves the file open to the service's writer: under a plain read its append would fail.
        static string[] ReadLines(string file)
        {
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        // Starts the service, waits for its worker to report, then stops it, as a service manager would.
        void StartAndStop()
        {
            int before = Messages().Count(m => m == Started);
            service.CallOnStart();
            Assert.True(SpinWait.SpinUntil(() => Messages().Count(m => m == Started) > before, 10000));
            service.CallOnStop();
        }

        [Fact]
        public void StartThenStopLogsEachStepInOrder()
        {
            StartAndStop();
            Assert.Equal(new[] { Starting, Started, Stopping, Stopped }, Messages());
        }

        [Fact]
        public void StopBeforeStartDoesNoHarmAndTheServiceRestarts()
        {
            service.CallOnStop();
            StartAndStop();
            StartAndStop();
            Assert.Equal(new[] { Stopping, Stopped, Starting, Started, Stopping, Stopped, Starting, Started, Stopping, Stopped }, Messages());
        }

        [Fact]
        public void LogKeepsEveryLineWhenThreadsLogAtOnce()
        {
            var expected = Enumerable.Range(0, 200).Select(i => "line " + i).ToArray();
            Parallel.ForEach(expected, LogHelper.Info);
            Assert.Equal(expected, Messages().OrderBy(m => int.Parse(m.Substring(5))));
        }
    }
}
