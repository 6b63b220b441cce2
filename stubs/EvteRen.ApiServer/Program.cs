// 替身：代替本程序的 Web 接口，只为在本机运行与测试；不是真正的服务器。
using System;
using System.Threading;

namespace EvteRen.ApiServer
{
    public static class Program
    {
        /// <summary>
        /// 参数：一个或多个监听前缀（如 http 与 https 各一个），默认 http://127.0.0.1:5080/
        /// </summary>
        public static void Main(string[] args)
        {
            string[] prefixes = args.Length > 0 ? args : new[] { "http://127.0.0.1:5080/" };
            new ApiServer(prefixes).Start();
            Console.WriteLine("EvteRen 接口替身已启动：" + string.Join(" ", prefixes));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
