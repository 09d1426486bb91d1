/*
 * Runs as a Windows service: OnStart and OnStop log the event and forward it to the shared
 * DalvazoServiceTask instance. Any exception is logged and not rethrown.
 */
using System;
using System.ServiceProcess;


namespace Brarolix.Dalvazo.Adapter
{
    public class WinService : ServiceBase
    {
        public WinService()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            LogHelper.Info("01.超眸开始启动服务");
            try
            {
                #region 启动服务

                // If Start throws, the error is only logged, so OnStart still returns normally and
                // the service manager treats the service as started.
                DalvazoServiceTask.Intance.Start();
        
                #endregion

            }
            catch (Exception ex)
            {
                LogHelper.Error("03.超眸服务启动失败Message:" + ex.ToString());
                // Logs the inner exception's own inner exception, two levels down. If either level
                // is missing, only the prefix text is written.
                LogHelper.Error("04.超眸服务启动失败InnerException:" + ex.InnerException?.InnerException?.ToString());
            }
        }

        protected override void OnStop()
        {
            LogHelper.Info("01.超眸开始停止服务");
            try
            {
                DalvazoServiceTask.Intance.Stop();
                LogHelper.Info("02.超眸服务停止");
            }
            catch (Exception ex)
            {
                LogHelper.Error("03.中心服务停止失败Message:" + ex.ToString());
                LogHelper.Error("04.中心服务停止失败InnerException:" + ex.InnerException?.InnerException?.ToString());
            }
        }

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

       

        /// <summary>
        /// Called from the constructor so that ServiceName is already set before the service is
        /// run.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "BraroLixSuperEyeService";
        }
    }
}
