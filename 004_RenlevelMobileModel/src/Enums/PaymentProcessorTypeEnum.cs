namespace Renlevel.Mobile.Model.Enums
{
    public enum PaymentProcessorTypeEnum
    {
        /// <summary>
        /// Implicit numbering from Unknown at 0 means new processors must be added at the end.
        /// </summary>
        Unknown,
        Cboss,
        CenPos,
        Renlevel,
        FirstData,
        Moneris,
        Flap,
        Alignet,
        PlaceToPay,
        DataFast,
        FlyWire,
        Paymentez,
        Braza,
    }
}
