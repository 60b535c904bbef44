/*
 * Issuers with explicit starting points. Values 2, 3, 9 and 10 are unassigned, and the count
 * resumes at 11 for NHI, so GoBe is 23.
 */
namespace Renlevel.Mobile.Model.Enums
{
    public enum IssuerEnum
    {
        BDIL = 1,
        LYD = 4,
        PPGA,
        BAM,
        BDIVBA,
        BDCIS,
        NHI = 11,
        RCCL,
        BDMEX,
        BDUIS,
        BIVUF,
        SBSUF,
        BDOX,
        SBSDL,
        GroupBilling,
        ELVATIA,
        YAIS,
        Columbia,
        GoBe
    }
}
