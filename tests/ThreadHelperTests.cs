/*
 * Tests ThreadHelper.StartBgThread with a shared Work target that posts its state to a blocking
 * collection and then blocks on a release event. NextState reads the posted states in order and
 * fails after ten seconds. The tests check four things: a new thread is a background thread named
 * after its target, a live thread is kept unless the kill flag is set, a finished thread is
 * replaced, and a null delegate throws without assigning the reference.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Xunit;

namespace Brarolix.Dalvazo.Adapter.Tests
{
    public class ThreadHelperTests
    {
        readonly BlockingCollection<object> states = new BlockingCollection<object>();
        readonly ManualResetEventSlim release = new ManualResetEventSlim();

        // The thread's target: reports its state, then runs until released or interrupted.
        void Work(object state)
        {
            states.Add(state);
            // An interrupt ends the wait, and the thread returns normally instead of letting the
            // exception escape on the thread.
            try { release.Wait(); }
            catch (ThreadInterruptedException) { }
        }

        object NextState()
        {
            Assert.True(states.TryTake(out object state, 10000));
            return state;
        }

        [Fact]
        public void NewThreadIsANamedBackgroundThreadWithItsState()
        {
            Thread t = null;
            ThreadHelper.StartBgThread(ref t, Work, "first", false);
            Assert.Equal("first", NextState());
            Assert.True(t.IsBackground);
            Assert.Equal("Work", t.Name);
            release.Set();
        }

        [Fact]
        public void LiveThreadIsKeptUnlessKillAliveEndsIt()
        {
            Thread t = null;
            ThreadHelper.StartBgThread(ref t, Work, "first", false);
            NextState();
            var first = t;

            ThreadHelper.StartBgThread(ref t, Work, "kept", false);
            Assert.Same(first, t);
            Assert.True(first.IsAlive);

            ThreadHelper.StartBgThread(ref t, Work, "restarted", true);
            Assert.NotSame(first, t);
            // The old thread is already dead when the call returns, so the kill path does not
            // return before the thread has ended.
            Assert.False(first.IsAlive);
            Assert.Equal("restarted", NextState());
            release.Set();
        }

        [Fact]
        public void FinishedThreadIsStartedAfresh()
        {
            // Setting the event first makes Work return right after it posts its state, so Join
            // completes.
            release.Set();
            Thread t = null;
            ThreadHelper.StartBgThread(ref t, Work, "first", false);
            NextState();
            var first = t;
            first.Join();

            ThreadHelper.StartBgThread(ref t, Work, "again", false);
            Assert.NotSame(first, t);
            Assert.Equal("again", NextState());
        }

        [Fact]
        public void NullDelegateFailureReachesTheCallerAndLeavesNoThread()
        {
            Thread t = null;
            Assert.Throws<ArgumentNullException>(() => ThreadHelper.StartBgThread(ref t, null, null, false));
            Assert.Null(t);
        }
    }
}
