/*
 * Payment event and tokenization error codes. The event types are numbered 1 to 6, and the error
 * codes use implicit numbering from UNKNOWN at 0.
 */
namespace Renlevel.Mobile.Model.Model.Payment
{
    public enum FWMEventTypes
    {
        Initiated = 1,
        Processed = 2,
        Guaranteed = 3,
        Delivered = 4,
        Failed = 5,
        Cancelled = 6
    }

    public enum FdTokenizeWebError
    {
        UNKNOWN,
        BAD_REQUEST,
        JSON_ERROR,
        KEY_NOT_FOUND,
        MISSING_CVV,
        NETWORK,
        REJECTED,
        SESSION_CONSUMED,
        SESSION_INSERT,
        SESSION_INVALID,
        UNEXPECTED_RESPONSE
    }
}
