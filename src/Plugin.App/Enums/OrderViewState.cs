/*
 * Which card an order's view shows; the card commands navigate between these states.
 */
namespace Plugin.App.Enums
{
    public enum OrderViewState
    {
        Order,
        Information,
        CauseComment,
        CauseList,
        NoDishCause,
        CancelCard,
        ConfirmCard
    }
}
