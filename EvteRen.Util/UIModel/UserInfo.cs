namespace EvteRen.UIModel
{
    /// <summary>
    /// 登录用户信息（字段名与接口 JSON 一致）
    /// </summary>
    public class UserInfo
    {
        public int id { get; set; }
        public string nickname { get; set; }
        /// <summary>
        /// 登录方式：wechat、qq、phone
        /// </summary>
        public string login_type { get; set; }
        public string headimg { get; set; }
        public string position { get; set; }
        /// <summary>
        /// 是否会员
        /// </summary>
        public bool vip { get; set; }
        /// <summary>
        /// 会员到期时间
        /// </summary>
        public string vip_expiration { get; set; }
        /// <summary>
        /// 是否终身会员
        /// </summary>
        public bool life { get; set; }
        public string panda_vip_code { get; set; }
    }
}
