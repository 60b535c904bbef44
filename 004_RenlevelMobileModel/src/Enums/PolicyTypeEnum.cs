/*
 * Policy kinds, numbered 1 to 6 from Individual through INDEPENDEN.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum PolicyTypeEnum
    {
        Individual = 1,
        Certificate,
        Basic,
        Platinum,
        PDP,
        INDEPENDEN
    }
}
