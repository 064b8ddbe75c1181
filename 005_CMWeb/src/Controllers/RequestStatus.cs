/*
 * Lists the outcomes of checking a request: required inputs, cancellation, or valid.
 */
namespace CMWeb.Controllers
{
    public enum RequestStatus
    {
        SerialIDRequired,
        LotNumberRequired,
        ReasonCodeRequired,
        TrackPopupRequired,
        WarnignRequired,
        CancelTransfer,
        ValidRequest
    }
}
