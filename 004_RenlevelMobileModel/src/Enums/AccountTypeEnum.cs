/*
 * Account kinds, numbered from 1 so that 0 is not a valid member.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum AccountTypeEnum
    {
        MasterAgent = 1,
        AgentStaff,
        Member,
        GroupAdministrator,
        Internal,
        ApplicationMember
    }
}
