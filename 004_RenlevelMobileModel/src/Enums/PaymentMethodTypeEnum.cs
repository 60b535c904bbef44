namespace Renlevel.Mobile.Model.Enums
{
    public enum PaymentMethodTypeEnum
    {
        /// <summary>
        /// Zero means unknown; the other methods have explicit numbers from 1 to 5.
        /// </summary>
        Unknown = 0,

        Check = 1,
        WireTransfer = 2,
        ACH = 3,

        CreditCard = 4,
        Cash = 5
    }
}
