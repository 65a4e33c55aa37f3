/*
 * Keeps popup text as two-element arrays, title first and message second, which DialogService
 * passes to the message boxes as their contents argument.
 */
namespace IPBOX.App.Constants
{
    public static class AppConstants
    {
        /// <summary>
        /// 메시지 창 문구: { 제목, 메시지 }
        /// </summary>
        public static class PopupMessages
        {
            public static readonly string[] LogoutConfirm = { "로그아웃", "로그아웃 하시겠습니까?" };
            public static readonly string[] ConnectConfirm = { "VPN 연결", "서비스에 연결하시겠습니까?" };
            public static readonly string[] ConnectFailed = { "VPN 연결 실패", "VPN에 연결하지 못했습니다. 잠시 후 다시 시도해 주세요." };
        }
    }
}
