/*
 * Holds one shared instance whose Start launches a worker through TaskHelper.StartNewThread; the
 * worker logs a start message and then blocks on a reset event. Stop sets that event, waits for
 * the worker to finish and clears it.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Brarolix.Dalvazo.Adapter
{
    /// <summary>
    /// 超眸服务任务
    /// </summary>
    public class DalvazoServiceTask
    {
        public static readonly DalvazoServiceTask Intance = new DalvazoServiceTask();

        private ManualResetEventSlim stopEvent;
        private Task worker;

        private DalvazoServiceTask()
        {
        }

        /// <summary>
        /// 启动工作线程，运行到 Stop 为止
        /// </summary>
        public void Start()
        {
            // The lambda captures this local rather than the field, so the worker waits on the
            // event created by this same call.
            var stop = stopEvent = new ManualResetEventSlim(false);
            worker = TaskHelper.StartNewThread(() =>
            {
                LogHelper.Info("02.超眸服务启动成功");
                stop.Wait();
            });
        }

        /// <summary>
        /// 通知工作线程结束并等待它退出
        /// </summary>
        public void Stop()
        {
            if (worker == null)
                return;
            stopEvent.Set();
            worker.Wait();
            worker = null;
        }
    }
}
