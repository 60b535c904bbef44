/*
 * Sends pharmacy saves and prescription lookups to addresses read from a UrlConstants instance
 * built in the constructor from the account-info service. Each method forwards its arguments to
 * the injected rest service and returns its result untouched.
 */
using System.Net.Http;

using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Repository;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.MauiCore.Utility;

namespace Renlevel.Mobile.MauiCore.Repositories
{
    public class MedicalIntakeRepository : IMedicalIntakeRepository
    {
        private readonly IRestService _restService;
        private UrlConstants _urlConstants;

        public MedicalIntakeRepository(IRestService restService, IAccountInfoService accountInfoService)
        {
            _restService = restService;
            _urlConstants = new UrlConstants(accountInfoService);
        }

        public async Task<HttpResponseMessage> SavePharmacy(Pharmacy pharmacy)
        {
            // The response type argument is HttpResponseMessage, so callers receive that type
            // rather than a domain model.
            return await _restService.PostAsync<HttpResponseMessage>(_urlConstants.SavePharmacy, pharmacy);
        }

        public async Task<List<MedicalNotificationDetail>> GetPrescriptionList(int policyId)
        {
            return await _restService.GetAsync<List<MedicalNotificationDetail>>(_urlConstants.PrescriptionUrl, new { policyId });
        }

        /// <summary>
        /// Looks up one prescription by its intake number string, while the list above is keyed by
        /// policy id.
        /// </summary>
        public async Task<MedicalNotificationDetail> GetPrescriptionDetail(string intakeNumber)
        {
            return await _restService.GetAsync<MedicalNotificationDetail>(_urlConstants.PrescriptionDetailsUrl, new { intakeNumber });
        }
    }
}
