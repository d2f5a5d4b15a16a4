/*
 * Asynchronous file logger. Error and Info enqueue timestamped messages, and a background loop
 * started by the static constructor drains the queue every 100 ms. Each pass joins the drained
 * messages with line breaks and appends them in one write. CreateLogPath picks the day's file and
 * rolls over to numbered files once a file reaches fileSize.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace DaliGatewayConfiguration.Common
{
    public class LogUtil
    {
        /// <summary>
        /// Read by CreateLogPath on every pass, so a change takes effect with the next batch.
        /// </summary>
        public static string path = @"C:\User\Appdata\Dca\Logs";
        /// <summary>
        /// 10 MB, that is 10,485,760 bytes.
        /// </summary>
        public static int fileSize = 1024 * 1024 * 10;
        private static ConcurrentQueue<Tuple<string, DateTime>> queue = new ConcurrentQueue<Tuple<string, DateTime>>();
        /// <summary>
        /// Runs on first use of LogUtil, so the writer loop starts with the first log call and
        /// never ends.
        /// </summary>
        static LogUtil()
        {
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    StringBuilder sb = new StringBuilder();
                    // The file is chosen before draining, so a whole batch lands in one file even
                    // if that pushes it past fileSize.
                    var logPath = CreateLogPath();
                    Tuple<string, DateTime> res;
                    while (queue.TryDequeue(out res))
                    {
                        var log = res.Item1;
                        var datetime = res.Item2.ToString("yyyy-MM-dd HH:mm:ss.fff");
                        var val = string.Format("{0} {1}", datetime, log);
                        sb.AppendFormat("\r\n{0}", val);
                    }
                    if (sb.Length > 0)
                        WriteFile(sb.ToString(2, sb.Length - 2), logPath);
                    System.Threading.Thread.Sleep(100);
                }
            });
        }

        /// <summary>
        /// Creates the folder and file when missing, then appends. Every exception is swallowed, so
        /// a failed write loses that batch, which has already been dequeued.
        /// </summary>
        public static void WriteFile(string log, string path)
        {
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(path)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                }
                if (!File.Exists(path))
                {
                    using (var newFile = new FileStream(path, FileMode.Create))
                    {
                        newFile.Close();
                    }
                }
                using (var file = new FileStream(path, FileMode.Append, FileAccess.Write))
                {
                    using (var stream = new StreamWriter(file))
                    {
                        stream.WriteLine(log);
                        stream.Flush();
                    }
                    file.Close();
                }
            }
            catch
            {
            }
        }

        public static string CreateLogPath()
        {
            var i = 0;
            string fileName;
            bool isCreate = true;
            do
            {
                i++;
                // Tries yyyyMMdd.log, then yyyyMMdd_2.log, yyyyMMdd_3.log and so on, stopping at
                // the first name that is missing or still below fileSize.
                fileName = Path.Combine(path, DateTime.Now.ToString("yyyyMMdd") + (i == 1 ? "" : "_" + i) + ".log");
                if (File.Exists(fileName))
                {
                    //log文件
                    var fileInfo = new FileInfo(fileName);
                    if (fileInfo.Length < fileSize)
                    {
                        isCreate = false;
                    }
                }
                else
                {

                    isCreate = false;
                }

            } while (isCreate);
            return fileName;
        }

        #region log
        public static void Error(string log)
        {
            queue.Enqueue(new Tuple<string, DateTime>("[Error] " + log, DateTime.Now));
        }
        public static void Info(string log)
        {
            // The two spaces make "[Info]  " the same width as "[Error] ", so messages line up.
            queue.Enqueue(new Tuple<string, DateTime>("[Info]  " + log, DateTime.Now));
        }

        #endregion
    }
}
