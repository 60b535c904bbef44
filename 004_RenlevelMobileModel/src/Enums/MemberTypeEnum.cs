/*
 * Member roles, numbered 1 to 4 from Owner through Guardian.
 */
namespace Renlevel.Mobile.Model.Enums
{
    //Defines member types.
    public enum MemberTypeEnum
    {
        Owner = 1,
        Spouse,
        Dependent,
        Guardian
    }
}
