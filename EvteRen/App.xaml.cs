  /*
   * Enforces a single running instance, shows a start window on its own UI thread while catalog
   * data loads, and reports unhandled exceptions. A named system event decides whether this
   * process is the first instance; later instances bring the existing window forward and exit.
   * Every error path posts the exception text with a numeric tag to "stats/runerror" on a
   * background task. Errors in the UI thread are also logged and marked handled, and errors from
   * other threads are logged.
   */
  using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Runtime.InteropServices;
using System.Diagnostics;
using EvteRen.Log;
using EvteRen.Util;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Windows.Threading;


namespace EvteRen
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            //处理UI线程异常
            DispatcherUnhandledException += Application_DispatcherUnhandledException;
            //处理非UI线程异常
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);
        private const int SW_SHOWNORMAL = 1;

        /// <summary>
        /// Named auto-reset event whose creation tells whether another instance already exists; it
        /// is kept for the life of the app.
        /// </summary>
        public EventWaitHandle ProgramStarted { get; set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                const string EventName = "32283F61-EC4D-43B1-9C44-40280D5854DD";
                bool ret;
                // ret is true only when this call created the event; false means another process
                // already holds the name.
                ProgramStarted = new EventWaitHandle(false, EventResetMode.AutoReset, EventName, out ret);
                if (!ret)
                {
                    // The list also contains the current process, and every match is restored and
                    // brought to the foreground.
                    Process[] myProcess = System.Diagnostics.Process.GetProcessesByName(
                        System.Diagnostics.Process.GetCurrentProcess().ProcessName);
                    foreach (var item in myProcess)
                    {
                        ShowWindowAsync(item.MainWindowHandle, SW_SHOWNORMAL);
                        SetForegroundWindow(item.MainWindowHandle);
                        SwitchToThisWindow(item.MainWindowHandle, true);
                    }
                    Application.Current.Shutdown();
                    // Exits right away with code -1 after requesting shutdown, so no later startup
                    // code runs in a duplicate instance.
                    Environment.Exit(-1);
                }
                else
                {
                    //启动启动页面
                    Thread thread = new Thread(new ThreadStart(() =>
                    {
                        // The start window is stored in the static MainWindow.window field and
                        // owned by this thread, and Dispatcher.Run keeps its message loop alive.
                        EvteRen.MainWindow.window = new StartWindow();
                        EvteRen.MainWindow.window.Show();
                        EvteRen.MainWindow.window.Activate();
                        Dispatcher.Run();
                    }));
                    // WPF windows need an STA thread, and as a background thread it does not keep
                    // the process running on exit.
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.IsBackground = true;
                    thread.Start();

                    // Catalogs load on the startup thread while the start window stays responsive
                    // on its own dispatcher.
                    SystemVar.AllConvertTypeModel = DataQueryService.GetModualCatalogs();

                    base.OnStartup(e);

                }
            }
            catch (Exception ex)
            {
                // Startup failures are reported with tag "1" and swallowed, not rethrown.
                new Task(delegate
                {
                    Dictionary<string, object> param = new Dictionary<string, object>();
                    param.Add("error_info", ex.ToString());
                    param.Add("tag", "1");
                    UtilHelper.Post("stats/runerror", JsonConvert.SerializeObject(param), "");
                }).Start();
            }
        }

        /// <summary>
        /// 处理非UI线程异常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            new Task(delegate
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("error_info", e.ExceptionObject.ToString());
                param.Add("tag", "5");
                UtilHelper.Post("stats/runerror", JsonConvert.SerializeObject(param), "");
            }).Start();
            // Tag "5" marks non-UI thread failures.
            LogHelper.Instance.Error(e.ExceptionObject);
        }

        /// <summary>
        /// 处理UI线程异常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            new Task(delegate
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("error_info", e.Exception.ToString());
                param.Add("tag", "4");
                UtilHelper.Post("stats/runerror", JsonConvert.SerializeObject(param), "");
            }).Start();
            LogHelper.Instance.Error(e.Exception);
            // Marking the exception handled keeps the application running after a UI thread error,
            // which is reported with tag "4".
            e.Handled = true;
        }
    }
}
