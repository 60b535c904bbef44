namespace Renlevel.Mobile.Model.Enums
{
    public enum PaymentProcessorTypeEnum
    {
        /// <summary>
        /// Implicit numbering from Default at 0 means new processors must be added at the end.
        /// </summary>
        Default,
        Cboss,
        CenPos,
        Renlevel,
        FirstData,
        Moneris,
        Flap,
        Alignet,
        PlaceToPay,
        DataFast,
        Flywire,
        Paymentez,
        Pix,
        RFBA,
        Stripe,
        Pay360,
        ZOOZ,
    }
}
