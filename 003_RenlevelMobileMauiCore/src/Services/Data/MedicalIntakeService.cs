/*
 * Forwards pharmacy and prescription calls to the injected repository and returns the results
 * unchanged. Prescriptions are listed by policy id and fetched one at a time by intake number.
 */
using Renlevel.Mobile.MauiCore.Contracts.Repository;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.MauiCore.Services.Data
{
    /// <summary>
    /// Pharmacy and prescriptions, passed straight to the repository.
    /// </summary>
    public class MedicalIntakeService : IMedicalIntakeService
    {
        private readonly IMedicalIntakeRepository _medicalIntakeRepository;

        public MedicalIntakeService(IMedicalIntakeRepository medicalIntakeRepository)
        {
            _medicalIntakeRepository = medicalIntakeRepository;
        }

        /// <summary>
        /// Unlike the other two methods, this one returns the raw HttpResponseMessage rather than a
        /// parsed model.
        /// </summary>
        public async Task<HttpResponseMessage> SavePharmacy(Pharmacy pharmacy)
        {
            return await _medicalIntakeRepository.SavePharmacy(pharmacy);
        }

        public async Task<List<MedicalNotificationDetail>> GetPrescriptionList(int policyId)
        {
            return await _medicalIntakeRepository.GetPrescriptionList(policyId);
        }

        public async Task<MedicalNotificationDetail> GetPrescriptionDetail(string intakeNumber)
        {
            return await _medicalIntakeRepository.GetPrescriptionDetail(intakeNumber);
        }
    }
}
