/*
 * Appends timestamped, level-tagged lines to one UTF-8 file per local day, in a Log folder beside
 * the assembly. Info and Error both go through Write, which builds the line outside the lock and
 * writes it inside.
 */
using System;
using System.IO;
using System.Text;

namespace Brarolix.Dalvazo.Adapter
{
    /// <summary>
    /// 日志帮助类：每天一个文件，放在程序旁的 Log 目录
    /// </summary>
    public static class LogHelper
    {
        private static readonly object locker = new object();
        private static readonly string logDir = Path.Combine(Path.GetDirectoryName(typeof(LogHelper).Assembly.Location), "Log");

        public static void Info(string message)
        {
            Write("INFO", message);
        }

        public static void Error(string message)
        {
            Write("ERROR", message);
        }

        private static void Write(string level, string message)
        {
            var now = DateTime.Now;
            var line = now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + level + "] " + message + Environment.NewLine;
            // One writer at a time, so lines from several threads never interleave.
            lock (locker)
            {
                // This runs on every write, so if the folder is deleted while the program is
                // running, the next line recreates it.
                Directory.CreateDirectory(logDir);
                File.AppendAllText(Path.Combine(logDir, now.ToString("yyyyMMdd") + ".log"), line, Encoding.UTF8);
            }
        }
    }
}
