/*
 * Appends one timed line to log.txt beside the program.
 */
using System;
using System.IO;

namespace Logging
{
    class Logger
    {
        static object fileLock = new object();
        public static void WriteLog(string text)
        {
            lock (fileLock)
            {
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt"), DateTime.Now + " " + text + Environment.NewLine);
            }
        }
    }
}
