/*
 * Checks that TaskHelper's Start overloads pass zero to three arguments in parameter order and
 * return a func's result through the awaited task. StartNewThread must run off the thread pool.
 * CreationOptions must switch from PreferFairness to LongRunning once the pool has almost no free
 * workers.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Brarolix.Dalvazo.Adapter.Tests
{
    public class TaskHelperTests
    {
        [Fact]
        public async Task ActionsRunWithTheirArgumentsInParameterOrder()
        {
            var calls = new List<string>();
            await TaskHelper.Start(() => calls.Add("none"));
            await TaskHelper.Start(a => calls.Add(a), "a");
            await TaskHelper.Start((a, b) => calls.Add(a + b), "a", "b");
            await TaskHelper.Start((a, b, c) => calls.Add(a + b + c), "a", "b", "c");
            Assert.Equal(new[] { "none", "a", "ab", "abc" }, calls);
        }

        [Fact]
        public async Task FuncsReturnTheirResultThroughTheTask()
        {
            Assert.Equal(7, await TaskHelper.Start(() => 7));
            Assert.Equal("a!", await TaskHelper.Start(a => a + "!", "a"));
            Assert.Equal("ab", await TaskHelper.Start((a, b) => a + b, "a", "b"));
        }

        [Fact]
        public async Task StartNewThreadRunsOutsideThePool()
        {
            bool? onPool = null;
            await TaskHelper.StartNewThread(() => onPool = Thread.CurrentThread.IsThreadPoolThread);
            Assert.False(onPool);
        }

        [Fact]
        public void CreationOptionsFollowTheFreePoolWorkers()
        {
            // With the pool idle, the value is PreferFairness.
            Assert.Equal(TaskCreationOptions.PreferFairness, TaskHelper.CreationOptions);

            // The current limits are saved so the finally block can restore them, because other
            // tests share the same pool.
            ThreadPool.GetMaxThreads(out int maxWorkers, out int maxPorts);
            ThreadPool.GetMinThreads(out int minWorkers, out int minPorts);
            var release = new ManualResetEventSlim();
            try
            {
                // The fewest workers the pool allows, all held busy.
                Assert.True(ThreadPool.SetMaxThreads(minWorkers, maxPorts));
                // Each queued item blocks on release and holds one worker until the finally block
                // sets it.
                for (int i = 0; i < minWorkers; i++)
                    ThreadPool.QueueUserWorkItem(_ => release.Wait());
                // This waits up to ten seconds for the pool to report fewer than two free workers.
                // That is the low condition under which CreationOptions is read.
                Assert.True(SpinWait.SpinUntil(() =>
                {
                    ThreadPool.GetAvailableThreads(out int workers, out int ports);
                    return workers < 2;
                }, 10000));
                Assert.Equal(TaskCreationOptions.LongRunning, TaskHelper.CreationOptions);
            }
            finally
            {
                release.Set();
                ThreadPool.SetMaxThreads(maxWorkers, maxPorts);
            }
        }
    }
}
