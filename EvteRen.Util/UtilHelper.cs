/*
 * Wraps the HTTP and file chores the app needs. Post puts the configured ApiUrl in front of a path
 * and sends JSON, while Get takes a full address. Both go through ReadResponse, which sets a
 * 10-second timeout and reads the body as UTF-8. Both turn any exception into a logged error and
 * an empty string. GetImageFromNet, GetAllFiles and GetFileCountSize stand alone, and
 * DealResultUpdate reports a conversion result through Post.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Media.Imaging;
using EvteRen.Log;
using Newtonsoft.Json;

namespace EvteRen.Util
{
    /// <summary>
    /// 网络请求与文件的常用方法
    /// </summary>
    public static class UtilHelper
    {
        /// <summary>
        /// 接口地址，取自配置 ApiUrl
        /// </summary>
        public static string ApiUrl = ConfigurationManager.AppSettings["ApiUrl"];

        /// <summary>
        /// 向接口POST JSON，返回响应内容；失败返回空字符串
        /// </summary>
        public static string Post(string url, string json, string token)
        {
            try
            {
                // The path is appended to ApiUrl with nothing inserted between them, so
                // "info/version" needs ApiUrl to end in a slash. If the ApiUrl setting is missing,
                // the address is just the path, and WebRequest.Create throws into the catch below.
                var request = (HttpWebRequest)WebRequest.Create(ApiUrl + url);
                request.Method = "POST";
                request.ContentType = "application/json";
                if (!string.IsNullOrEmpty(token))
                {
                    request.Headers.Add("token", token);
                }
                byte[] data = Encoding.UTF8.GetBytes(json ?? "");
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                return ReadResponse(request);
            }
            catch (Exception ex)
            {
                // Every failure lands here, including an HTTP error status, which GetResponse
                // raises as a WebException. It is logged in full and returned as an empty string.
                LogHelper.Instance.Error(ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// GET完整地址，返回响应内容；失败返回空字符串
        /// </summary>
        public static string Get(string url)
        {
            try
            {
                // Unlike Post, the address is used exactly as given, without ApiUrl, and no header
                // or body is added.
                return ReadResponse((HttpWebRequest)WebRequest.Create(url));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                return "";
            }
        }

        private static string ReadResponse(HttpWebRequest request)
        {
            // 10 000 ms. A slower reply throws a WebException, which both callers turn into an
            // empty string.
            request.Timeout = 10000;
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// 下载网络图片；失败返回null
        /// </summary>
        public static BitmapImage GetImageFromNet(string url)
        {
            try
            {
                using (var client = new WebClient())
                {
                    var image = new BitmapImage();
                    image.BeginInit();
                    // OnLoad decodes the whole image during EndInit, so the finished BitmapImage
                    // no longer needs the stream once the WebClient is disposed.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = new MemoryStream(client.DownloadData(url));
                    image.EndInit();
                    return image;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// 文件夹下（含子文件夹）扩展名在列表中的所有文件
        /// </summary>
        public static List<string> GetAllFiles(DirectoryInfo dir, List<string> extensions)
        {
            // The file's extension is lowercased and keeps its leading dot, so the list must hold
            // entries like ".pdf". All subfolders are walked, and an unreadable one throws out of
            // this method.
            return dir.GetFiles("*", SearchOption.AllDirectories)
                .Where(x => extensions.Contains(x.Extension.ToLower()))
                .Select(x => x.FullName).ToList();
        }

        /// <summary>
        /// 文件大小，如 512B、12.5KB、3.2MB
        /// </summary>
        public static string GetFileCountSize(string path)
        {
            long size = new FileInfo(path).Length;
            if (size < 1024)
            {
                return size + "B";
            }
            if (size < 1024 * 1024)
            {
                // Example: 12 800 bytes gives 12800 / 1024 = 12.5, so "12.5KB"; exactly 1024 gives
                // "1KB". The number is formatted with the current culture.
                return Math.Round(size / 1024.0, 1) + "KB";
            }
            // Example: 3 355 443 bytes gives 3.1999…, rounded to "3.2MB". Sizes of a gigabyte or
            // more still come out in MB.
            return Math.Round(size / 1024.0 / 1024.0, 1) + "MB";
        }

        /// <summary>
        /// 上报转换结果
        /// </summary>
        public static void DealResultUpdate(int id, string pageCount, string dealState, string errorInfo)
        {
            var param = new Dictionary<string, object>();
            param.Add("id", id);
            param.Add("page_count", pageCount);
            param.Add("deal_state", dealState);
            param.Add("error_info", errorInfo);
            // No token is sent and the reply is discarded, so a failed report shows only in the
            // log.
            Post("stats/convert", JsonConvert.SerializeObject(param), "");
        }
    }
}
