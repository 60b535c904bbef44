/*
 * Local unlock kinds, where None is 0 and so is the default value.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum LocalAuthTypeEnum
    {
        None = 0,
        Passcode = 1,
        TouchId = 2,
        FaceId = 3
    }
}
