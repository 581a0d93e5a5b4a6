/*
 * Appends timestamped lines to a per-day text file under the user's local application data folder
 * through one lazily created shared instance. The first access to Instance runs the private
 * constructor, which creates the folder and the file and fixes the path that every later call
 * appends to.
 */
using System;
using System.IO;

namespace DetectorManager.Model
{
    public class Logger
    {
        #region Singleton

        private static readonly object _syncRoot = new object();
        private static Logger _instance = null;
        public static Logger Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Checked again inside the lock so that two threads which both saw null still
                    // create only one instance.
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new Logger();
                        }
                    }
                }


                return _instance;
            }
        }

        #endregion

        #region Properties

        public string LogFilePath { get; private set; }
        public string LogFileDirectory { get; private set; }

        #endregion

        #region Constructor

        private Logger()
        {
            string dir = "RATManager";
            // The date is read once here, so a process running past midnight keeps writing to the
            // file named for the day it started.
            string file = "Log_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";

            var basePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), dir);
            var path = Path.Combine(basePath, file);

            if (!Directory.Exists(basePath))
                Directory.CreateDirectory(basePath);

            // Dispose releases the handle that File.Create opens, so later appends can open the
            // file.
            if (!File.Exists(path))
                File.Create(path).Dispose();

            LogFilePath = path;
            LogFileDirectory = basePath;
        }


        #endregion

        #region Methods

        public void LogException(Exception e)
        {
            LogInformation("EXCEPTION: " + e.Message + "\n" + e.StackTrace);
        }

        public void LogInformation(string information)
        {
            // Each call opens the file, appends one line and closes it, and any I/O error is
            // swallowed, so this method never throws to its caller.
            try
            {

                using (StreamWriter w = new StreamWriter(LogFilePath, true))
                {
                    w.WriteLine(DateTime.Now.ToString() + ": " + information);
                    w.Flush();
                }
            }
            catch
            {

            }

        }

        #endregion
    }
}
