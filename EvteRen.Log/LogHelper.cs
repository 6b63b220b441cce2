/*
 * Configures log4net once from an XML file, on first use, and returns a logger named after
 * LogHelper; callers may reconfigure from another file later.
 */
using System;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Config ;
namespace EvteRen.Log
{
    public class LogHelper
    {
        private static object LockObject = new object();
        private static string LogConfigFileName
        {
            get
            {
                // Resolved against the application base directory, not the working directory.
                return Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "Log4Net.Config");
            }
        }

        private static LogHelper instance = null;
        private static ILog log;

        public static ILog Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (LockObject)
                    {
                        // Rechecked under the lock so racing threads configure log4net only once.
                        if (instance == null)
                        { instance = new LogHelper(LogConfigFileName); }
                    }
                }

                // DeclaringType here is LogHelper, so every caller gets the same logger.
                log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
                return log;

            }
        }
        public static void ReInitialInstance(string logConfigFileName)
        {
            try
            {
                // On any exception, instance keeps its previous value and the error is discarded.
                instance = new LogHelper(logConfigFileName);
                log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            }
            catch
            {
            }
        }
        private LogHelper(string configPath)
        {
            XmlConfigurator.Configure(new FileInfo(configPath));
        }

    }
}
