// 替身：代替 Prism 4 的 UnityBootstrapper 与 ServiceLocator（均不在 NuGet 上），容器用 NuGet 上的 Unity。
using System.Windows;
using Microsoft.Practices.ServiceLocation;
using Unity;

namespace Microsoft.Practices.Prism.UnityExtensions
{
    /// <summary>
    /// 建容器、设置 ServiceLocator、创建 Shell、初始化模块
    /// </summary>
    public abstract class UnityBootstrapper
    {
        protected DependencyObject Shell { get; set; }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeModules()
        {
        }

        /// <summary>
        /// This stub only sets the locator, creates the shell and initializes modules. Prism's Run
        /// also configures the module catalog and regions and calls InitializeShell.
        /// </summary>
        public void Run()
        {
            ServiceLocator.Current = new UnityServiceLocator(new UnityContainer());
            Shell = CreateShell();
            InitializeModules();
        }
    }
}

namespace Microsoft.Practices.ServiceLocation
{
    public interface IServiceLocator
    {
        T GetInstance<T>();
    }

    public static class ServiceLocator
    {
        public static IServiceLocator Current { get; set; }
    }

    internal class UnityServiceLocator : IServiceLocator
    {
        private readonly IUnityContainer container;

        public UnityServiceLocator(IUnityContainer container)
        {
            this.container = container;
        }

        public T GetInstance<T>()
        {
            return container.Resolve<T>();
        }
    }
}
