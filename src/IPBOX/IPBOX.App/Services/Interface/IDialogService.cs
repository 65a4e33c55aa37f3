namespace IPBOX.App.Services.Interface
{
    public interface IDialogService
    {
        // 확인/취소 (제목, 메시지)
        bool ShowConfirm(string[] contents);

        // 확인/취소 (서비스 ID와 제목, 메시지)
        bool ShowConfirm(string id, string[] contents);

        void ShowAlert(string[] contents);

        void ShowConnecting();

        void ShowDisConnecting();

        // 연결 중 / 연결 해제 중 창 닫기
        void Close_Box();
    }
}
