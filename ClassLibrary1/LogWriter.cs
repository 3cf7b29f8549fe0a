using System.Diagnostics;

namespace ClassLibrary1
{
    public static class LogWriter
    {
        /// <summary>
        /// Writes the line to Trace, whose listeners carry it on: the program adds the file
        /// listener of its log.
        /// </summary>
        public static void WriteLog(string line)
        {
            Trace.WriteLine(line);
        }
    }
}
