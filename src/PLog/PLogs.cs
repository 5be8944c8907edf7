using System;
using System.IO;

namespace VelteTor.PLog
{
    /// <summary>
    /// Appends errors, each with its time, to error.log beside the program.
    /// </summary>
    public static class PLogs
    {
        private static readonly object _lock = new object();

        public static string LogFileName
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "error.log"); }
        }

        public static void Error(string where, string message)
        {
            lock (_lock)
            {
                File.AppendAllText(LogFileName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + where + Environment.NewLine + "    " + message + Environment.NewLine);
            }
        }
    }
}
