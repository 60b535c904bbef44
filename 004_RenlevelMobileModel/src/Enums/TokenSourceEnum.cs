namespace Renlevel.Mobile.Model.Enums
{
    /// <summary>
    /// Payment-method choices that are not saved tokens. They share the choice value with saved
    /// token ids (positive) and the platform wallet (0), so every member is negative: the member
    /// enters the card, account or PIX details on the next page.
    /// </summary>
    public enum TokenSourceEnum
    {
        UseAnotherCard = -1,
        PIX = -2,
        ECheck = -3,
        USD = -4
    }
}
