/*
 * Appends timestamped lines to a log file, opening the file on each call, and reports any write
 * failure to the console instead of throwing.
 */
using System;
using System.IO;

namespace HyperVManager
{
    public class Logger
    {
        private string logFilePath;

        public Logger()
            {
                // The file name is only the four-digit year, a relative path fixed at
                // construction.
                this.logFilePath = DateTime.Now.ToString("yyyy");
            }

        public void LogMessage(string message, int id)
            {
                try
                {
                    // This overload puts the id between timestamp and message, while the other
                    // brackets the timestamp.
                    string entry = string.Format("{0} {1}: {2}\n", DateTime.Now, id, message);
                    File.AppendAllText(logFilePath, entry);
                }
                catch (System.Exception e)
                {
                    Console.WriteLine(string.Concat(@"Ʈ̨  ǼƸȿʳ: ", e.Message));
                }
            }

        public void LogMessage(string message)
            {
                try
                {
                    string entry = string.Format("[{0}] {1}\n", DateTime.Now, message);
                    File.AppendAllText(logFilePath, entry);
                    
                }
                catch (Exception e)
                {
                    Console.WriteLine(string.Concat(@"Ʈ̨  ǼƸȿʳ: ", e.Message));
                }
            }
        }
}
