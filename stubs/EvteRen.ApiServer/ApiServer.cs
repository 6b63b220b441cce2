// 替身：代替本程序的 Web 接口（登录、计费、统计），HttpListener 实现，状态只保存在内存中。
// 从不把用户设为会员。
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace EvteRen.ApiServer
{
    public class ApiServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Random random = new Random();
        /// <summary>
        /// 手机号 -> 发出的验证码
        /// </summary>
        private readonly Dictionary<string, string> smsCodes = new Dictionary<string, string>();
        /// <summary>
        /// 登录方式:code（手机号登录为 phone:手机号） -> 用户
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, object>> users = new Dictionary<string, Dictionary<string, object>>();
        private Dictionary<string, object> lastUser;

        /// <summary>
        /// 收到的反馈与统计：路径与内容
        /// </summary>
        private readonly List<KeyValuePair<string, string>> records = new List<KeyValuePair<string, string>>();

        public ApiServer(params string[] prefixes)
        {
            foreach (string prefix in prefixes)
            {
                listener.Prefixes.Add(prefix);
            }
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        Handle(listener.GetContext());
                    }
                    catch (Exception ex)
                    {
                        // 单个请求出错（如客户端中途断开）不影响后面的请求
                        Console.WriteLine(ex.Message);
                    }
                }
            }) { IsBackground = true }.Start();
        }

        private void Handle(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            string path = context.Request.Url.AbsolutePath.Trim('/');
            var query = context.Request.QueryString;
            string contentType = "application/json";
            string answer;
            lock (users)
            {
                switch (path)
                {
                    case "price":
                        answer = Success(new[]
                        {
                            new { price_id = 1, name = "1个月VIP", price = 29m },
                            new { price_id = 2, name = "1年VIP", price = 99m },
                            new { price_id = 3, name = "终身VIP", price = 199m }
                        });
                        break;
                    case "sms/sendcode":
                        string code = random.Next(1000000).ToString("D6");
                        smsCodes[query["phone"] ?? ""] = code;
                        Console.WriteLine("短信验证码 " + query["phone"] + ": " + code);
                        answer = Success(null);
                        break;
                    case "user/info":
                        answer = UserInfo(query["type"], query["code"], query["phone"]);
                        break;
                    case "user/wx_login":
                        contentType = "text/html; charset=utf-8";
                        string loginCode = Guid.NewGuid().ToString("N");
                        answer = "<html><head><meta charset=\"utf-8\"></head><body><a href=\"" + context.Request.Url.GetLeftPart(UriPartial.Path)
                            + "?code=" + loginCode + "\">微信登录</a></body></html>";
                        break;
                    case "user/refresh_status":
                        answer = lastUser != null ? Success(lastUser) : Failure("未登录");
                        break;
                    case "info/version":
                        answer = Success(new { version = ConfigurationManager.AppSettings["Version"], content = ConfigurationManager.AppSettings["VersionContent"] });
                        break;
                    case "info/feedback":
                    case "stats/runerror":
                    case "stats/limit":
                    case "stats/govip":
                    case "stats/convert":
                        records.Add(new KeyValuePair<string, string>(path, body));
                        Console.WriteLine(path + " " + body);
                        answer = Success(null);
                        break;
                    default:
                        context.Response.StatusCode = 404;
                        answer = Failure("没有这个接口：" + path);
                        break;
                }
            }
            byte[] data = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }

        /// <summary>
        /// 手机号登录要与发出的验证码相符；微信、QQ 按 code 取用户，第一次用到时新建
        /// </summary>
        private string UserInfo(string type, string code, string phone)
        {
            string key = type + ":" + code;
            if (type == "phone")
            {
                string sent;
                if (string.IsNullOrEmpty(code) || !smsCodes.TryGetValue(phone ?? "", out sent) || sent != code)
                {
                    return Failure("验证码错误");
                }
                smsCodes.Remove(phone);
                key = "phone:" + phone;
            }
            else if ((type != "wechat" && type != "qq") || string.IsNullOrEmpty(code))
            {
                return Failure("登录失败");
            }

            Dictionary<string, object> user;
            if (!users.TryGetValue(key, out user))
            {
                int id = users.Count + 1;
                user = new Dictionary<string, object>
                {
                    { "id", id },
                    { "nickname", type == "phone" ? phone : type + "用户" + id },
                    { "login_type", type },
                    { "headimg", "" },
                    { "position", "" },
                    { "vip", false },
                    { "vip_expiration", "" },
                    { "life", false },
                    { "panda_vip_code", "" }
                };
                users.Add(key, user);
            }
            lastUser = user;
            return Success(user);
        }

        private static string Success(object data)
        {
            return JsonConvert.SerializeObject(new { success = true, data = data, error = (object)null });
        }

        private static string Failure(string message)
        {
            return JsonConvert.SerializeObject(new { success = false, data = (object)null, error = new { message = message } });
        }
    }
}
