using System;
using System.Threading;

namespace Brarolix.Dalvazo.Adapter
{
    /// <summary>
    /// 线程帮助类
    /// </summary>
    public static class ThreadHelper
    {
        /// <summary>
        /// 启动一个工作线程
        /// </summary>
        /// <param name="t">工作线程实例</param>
        /// <param name="pts">工作方法委托</param>
        /// <param name="state">工作方法参数</param>
        /// <param name="killAlive">处于活动状态时是否重新终结</param>
        public static void StartBgThread(ref Thread t, ParameterizedThreadStart pts, object state, bool killAlive)
        {
            // Every failure here, including a null delegate, is passed on to the caller; t may then
            // be left unstarted.
            if (t == null)
                t = new Thread(pts);
            else
            {
                // A running thread is left alone unless killAlive is set; then it is
                // interrupted, aborted and waited on before anything restarts.
                if (t.IsAlive)
                {
                    if (killAlive)
                    {
                        t.Interrupt();
                        t.Abort();
                        t.Join();
                    }
                    else
                        return;
                }
                //复位状态
                if (t.ThreadState.ToString().Contains(ThreadState.Stopped.ToString()) ||
                    t.ThreadState.ToString().Contains(ThreadState.Aborted.ToString()) ||
                    t.ThreadState.ToString().Contains(ThreadState.AbortRequested.ToString()))
                {
                    t = new Thread(pts);
                }
            }

            // Background, so the thread never keeps the process alive on shutdown.
            t.IsBackground = true;
            // Named after the target method to tell threads apart in logs and the debugger.
            t.Name = pts == null ? "StartBgThread" : pts.Method.Name;
            t.Start(state);
        }
    }
}
