namespace Renlevel.Mobile.Model.Enums
{
    public enum PaymentMethodTypeEnum
    {
        /// <summary>
        /// Zero means none; the other methods have explicit numbers from 1 to 9.
        /// </summary>
        None = 0,

        Check = 1,
        PIX = 2,
        ACH = 3,

        CreditCard = 4,
        Cash = 5,

        Regular = 6,
        PaymentToken = 7,
        ApplePay = 8,
        GooglePay = 9
    }
}
