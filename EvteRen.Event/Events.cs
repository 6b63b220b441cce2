using Microsoft.Practices.Prism.Events;

namespace EvteRen.Event
{
     /// <summary>
     /// Groups the event types in the namespace EvteRen.Event.Events; publish and subscribe
     /// through EventAggregatorRepository.EventAggregator.GetEvent.
     /// </summary>
     namespace Events
    {
        /// <summary>
        /// 登录成功
        /// </summary>
         public class LoginSuccessInfosEvent : CompositePresentationEvent<EvteRen.UIModel.UserInfo> { }
         /// <summary>
         /// Carries a string payload, unlike LoginSuccessInfosEvent, which carries a UserInfo.
         /// </summary>
         public class UpdateUserInfoEvent : CompositePresentationEvent<string> { }

         /// <summary>
         /// 返回首页
         /// </summary>
         public class ReturnMainWindowEvent : CompositePresentationEvent<string> { }

         /// <summary>
         /// 打开会员中心
         /// </summary>
         public class OpenMemberEvent : CompositePresentationEvent<string> { }

         /// <summary>
         /// 退出账户
         /// </summary>
         public class LogOutMemberEvent : CompositePresentationEvent<string> { }
    }
}
