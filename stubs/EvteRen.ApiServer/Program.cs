// 替身：代替本程序的 Web 接口，只为在本机运行与测试；不是真正的服务器。
using System;
using System.Threading;

namespace EvteRen.ApiServer
{
    public static class Program
    {
        /// <summary>
        /// 参数：监听前缀，默认 http://127.0.0.1:5080/
        /// </summary>
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            new ApiServer(prefix).Start();
            Console.WriteLine("EvteRen 接口替身已启动：" + prefix);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
