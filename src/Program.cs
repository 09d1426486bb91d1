/*
 * Makes WinService the process entry point, run under the Windows service control manager.
 */
using System.ServiceProcess;

namespace Brarolix.Dalvazo.Adapter
{
    static class Program
    {
        /// <summary>
        /// 服务入口
        /// </summary>
        static void Main()
        {
            ServiceBase.Run(new WinService());
        }
    }
}
