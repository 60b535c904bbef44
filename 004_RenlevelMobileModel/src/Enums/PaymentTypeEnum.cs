namespace Renlevel.Mobile.Model.Enums
{
    public enum PaymentTypeEnum
    {
        /// <summary>
        /// Unknown is 0, so Regular is 1 and PrepaidDeductible is 2.
        /// </summary>
        Unknown = 0,
        Regular,
        PrepaidDeductible
    }
}
