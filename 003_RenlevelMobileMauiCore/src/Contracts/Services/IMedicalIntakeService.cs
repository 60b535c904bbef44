/*
 * The same three pharmacy and prescription calls, with the same signatures, as
 * IMedicalIntakeRepository.
 */
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.MauiCore.Contracts.Services
{
    public interface IMedicalIntakeService
    {
        Task<HttpResponseMessage> SavePharmacy(Pharmacy pharmacy);

        Task<List<MedicalNotificationDetail>> GetPrescriptionList(int policyId);

        Task<MedicalNotificationDetail> GetPrescriptionDetail(string intakeNumber);
    }
}
