/*
 * Identity document kinds, with explicit codes for front and back images in pairs.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum DocumentTypeEnum
    {
        FrontIdCard = 604,
        BackIdCard = 605,
        FronIdCardMexico = 641,
        BackIdCardMexico = 642,
        FrontRxIDCard = 658,
        BackRxIDCard = 659
    }
}
