/*
 * Rule identifiers with two explicit codes, 45293 and 66.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum RuleEnum
    {
        DiagnosisOther = 45293,
        TypeOfServicesOther = 66
    }
}
