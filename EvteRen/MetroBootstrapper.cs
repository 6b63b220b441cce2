/*
 * Prism Unity bootstrapper: the shell is the MainWindow resolved from the container, and module
 * initialization loads the module catalog list into SystemVar before the shell is shown.
 */
using System;
using System.Windows;
using EvteRen;
using EvteRen.Util;
using Microsoft.Practices.Prism.UnityExtensions;
using Microsoft.Practices.ServiceLocation;

namespace EvteRen
{
    /// <summary>
    /// Unity引导器
    /// </summary>
    public class MetroBootstrapper:UnityBootstrapper
    {
        /// <summary>
        /// 创建shell
        /// </summary>
        /// <returns></returns>
        protected override DependencyObject CreateShell()
        {
            return ServiceLocator.Current.GetInstance<MainWindow>();
        }
        /// <summary>
        /// 初始化模块
        /// </summary>
        protected override void InitializeModules()
        {
            SystemVar.AllConvertTypeModel = DataQueryService.GetModualCatalogs();
            // Showing is queued on the dispatcher, so it runs after the bootstrapper's current
            // work yields.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                App.Current.MainWindow =(Window)Shell;
                App.Current.MainWindow.Show();
            }));
        }
    }
}
