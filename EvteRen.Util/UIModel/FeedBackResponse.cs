/*
 * Gives every API reply one shape: a success flag, the payload of type T, and an error message
 * when the call failed.
 */
namespace EvteRen.UIModel
{
    /// <summary>
    /// 接口返回的统一格式
    /// </summary>
    public class FeedBackResponse<T>
    {
        public bool success { get; set; }
        public T data { get; set; }
        public ErrorInfo error { get; set; }
    }

    /// <summary>
    /// 接口返回的错误信息
    /// </summary>
    public class ErrorInfo
    {
        public string message { get; set; }
    }
}
