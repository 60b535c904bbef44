/*
 * A smaller member status set whose values match the same names in MemberStatus, so casting
 * between the two keeps them.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum MemberStatusEnum
    {
        Unknown = 0,
        Active = 95006,
        ApprovedByUnderwriting = 95004,
        ApprovedBySystem = 95001,
        Deleted = 95007,
    }
}
