namespace Telsavex.Core.UiActions
{
    public enum LoginEvents
    {
        LoginSucced,
        IdEmpty,
        PasswordEmpty,
        Unauthorized,
        Exception
    }

    /// <summary>
    /// ViewModel에서 View로 보내는 UI 신호 (이벤트와 선택적 데이터)
    /// </summary>
    public class UiSignal<TEvent, TPayload>
    {
        public UiSignal(TEvent @event, TPayload payload = default!)
        {
            Event = @event;
            Payload = payload;
        }

        public TEvent Event { get; }
        public TPayload Payload { get; }
    }
}
