/*
 * Data-access contract for pharmacy intake: saving a Pharmacy, which returns the raw
 * HttpResponseMessage, and reading prescriptions by policy or intake number.
 */
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.MauiCore.Contracts.Repository
{
    public interface IMedicalIntakeRepository
    {
        Task<HttpResponseMessage> SavePharmacy(Pharmacy pharmacy);

        Task<List<MedicalNotificationDetail>> GetPrescriptionList(int policyId);

        Task<MedicalNotificationDetail> GetPrescriptionDetail(string intakeNumber);
    }
}
