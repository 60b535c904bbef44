/*
 * Gives the app the server endpoint addresses and the payment-gateway credentials it sends
 * requests with. Nothing is cached: each property read calls BaseUrl or Setting again, so a change
 * of the dev switch or of an environment variable shows on the very next read. Api builds each
 * endpoint from the property's own name via nameof, so renaming a property changes the path it
 * points to. The only state is the account-info service, read for the dev switch.
 */
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.Model.Enums;

namespace Renlevel.Mobile.MauiCore.Utility
{
    /// <summary>
    /// Server addresses and payment-gateway settings. Every URL is computed when it is read, from the
    /// production or the development base URL as IAccountInfoService.EnableDevEnvironment says at
    /// that moment.
    /// Settings (environment variables):
    ///   RENLEVEL_API_URL      production server base URL, default http://127.0.0.1:5080/
    ///   RENLEVEL_API_DEV_URL  development server base URL, default http://127.0.0.1:5080/
    ///   RENLEVEL_FD_API_KEY, RENLEVEL_FD_API_SECRET, RENLEVEL_FD_TA_TOKEN, RENLEVEL_FD_MERCHANT_TOKEN
    ///                         First Data credentials; RENLEVEL_MNR_STORE_ID, RENLEVEL_MNR_API_TOKEN Moneris ones.
    /// Each endpoint is {base}api/{property name}, e.g. http://127.0.0.1:5080/api/LoginUrl; CheckBINInfo
    /// ends in "/" and the card number follows. FD_APIUrl is {base}firstdata/ (the token call adds
    /// "transactions/tokens"). The Moneris library reads its own address.
    /// </summary>
    public class UrlConstants
    {
        /// <summary>
        /// Fallback for both the production and the development setting, so with neither variable
        /// set the dev switch leaves every URL the same.
        /// </summary>
        private const string DefaultBaseUrl = "http://127.0.0.1:5080/";

        /// <summary>
        /// Read on every BaseUrl and MNR_TestMode access, so the switch's current value always
        /// applies.
        /// </summary>
        private readonly IAccountInfoService _accountInfoService;

        public UrlConstants(IAccountInfoService accountInfoService)
        {
            _accountInfoService = accountInfoService;
        }

        private static string Setting(string name, string fallback)
        {
            var value = Environment.GetEnvironmentVariable(name);
            // An unset or empty variable falls back; a value of only spaces is kept as is.
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        public string BaseUrl
        {
            get
            {
                // The dev switch picks which variable is read; the other one is ignored on this
                // read.
                var url = _accountInfoService.EnableDevEnvironment
                    ? Setting("RENLEVEL_API_DEV_URL", DefaultBaseUrl)
                    : Setting("RENLEVEL_API_URL", DefaultBaseUrl);
                // Adds the missing slash so Api can append api/ directly: a value ending in :5080
                // becomes :5080/ and gives :5080/api/LoginUrl, where without it the result would
                // be :5080api/LoginUrl.
                return url.EndsWith("/") ? url : url + "/";
            }
        }

        /// <summary>
        /// The path segment is the name exactly as passed, case included, with nothing after it;
        /// e.g. Api("Log") gives {base}api/Log.
        /// </summary>
        private string Api(string name) => $"{BaseUrl}api/{name}";

        #region User
        public string LoginUrl => Api(nameof(LoginUrl));
        public string MemberIdCardUrl => Api(nameof(MemberIdCardUrl));
        public string MemberRxIdCardUrl => Api(nameof(MemberRxIdCardUrl));
        public string SecurityClaimsUrl => Api(nameof(SecurityClaimsUrl));
        #endregion

        #region Settings
        public string LanguagesUrl => Api(nameof(LanguagesUrl));
        public string ContactsUrl => Api(nameof(ContactsUrl));
        public string LinksUrl => Api(nameof(LinksUrl));
        /// <summary>
        /// MergeFile and CleanTempFile lack the Url suffix but are built the same way; where the
        /// suffix is present it is part of the path, so LinksUrl gives {base}api/LinksUrl.
        /// </summary>
        public string MergeFile => Api(nameof(MergeFile));
        public string CleanTempFile => Api(nameof(CleanTempFile));
        public string CurrenciesUrl => Api(nameof(CurrenciesUrl));
        #endregion

        #region Policy
        public string PolicyDetailsUrl => Api(nameof(PolicyDetailsUrl));
        public string PolicyGeneralInfoUrl => Api(nameof(PolicyGeneralInfoUrl));
        public string PolicyContactInfoUrl => Api(nameof(PolicyContactInfoUrl));
        public string PolicyPaymentInfoUrl => Api(nameof(PolicyPaymentInfoUrl));
        public string AgentDetailsUrl => Api(nameof(AgentDetailsUrl));
        public string InvoicesDetailsUrl => Api(nameof(InvoicesDetailsUrl));
        public string PaymentsDetailsUrl => Api(nameof(PaymentsDetailsUrl));
        public string PolicyYearsUrl => Api(nameof(PolicyYearsUrl));
        public string PolicyDocumentsUrl => Api(nameof(PolicyDocumentsUrl));
        public string PolicyDocumentDetailUrl => Api(nameof(PolicyDocumentDetailUrl));
        public string ViewPolicyDocumentUrl => Api(nameof(ViewPolicyDocumentUrl));
        public string PolicyMembersDetailsUrl => Api(nameof(PolicyMembersDetailsUrl));
        /// <summary>
        /// UpdateAddressConfirmed, PolicyDomesticCarrier and Log here are addresses only; they
        /// share names with PolicyDataService methods but do no work themselves.
        /// </summary>
        public string UpdateAddressConfirmed => Api(nameof(UpdateAddressConfirmed));
        public string PolicyDomesticCarrier => Api(nameof(PolicyDomesticCarrier));
        public string PolicyMembersDetailsByStatusUrl => Api(nameof(PolicyMembersDetailsByStatusUrl));
        public string TelemedicineUrl => Api(nameof(TelemedicineUrl));
        public string Log => Api(nameof(Log));
        #endregion

        #region Claim
        public string ProcessClaimDetail => Api(nameof(ProcessClaimDetail));
        public string RemoveClaimFile => Api(nameof(RemoveClaimFile));
        public string SaveClaimFile => Api(nameof(SaveClaimFile));
        public string SaveClaimMultiple => Api(nameof(SaveClaimMultiple));
        public string SaveClaim => Api(nameof(SaveClaim));
        public string ClaimsUrl => Api(nameof(ClaimsUrl));
        public string ClaimDetailsUrl => Api(nameof(ClaimDetailsUrl));
        public string MemberEligibilityYearsUrl => Api(nameof(MemberEligibilityYearsUrl));
        public string ClaimMembers => Api(nameof(ClaimMembers));
        public string CountriesUrl => Api(nameof(CountriesUrl));
        public string ClaimRules => Api(nameof(ClaimRules));
        public string BankAccounts => Api(nameof(BankAccounts));
        public string DefaultPaymentMethod => Api(nameof(DefaultPaymentMethod));
        public string TotalClaimsUrl => Api(nameof(TotalClaimsUrl));
        public string ViewReportEobUrl => Api(nameof(ViewReportEobUrl));
        public string ClaimPreviewDocument => Api(nameof(ClaimPreviewDocument));
        #endregion

        #region Medical intake
        public string SavePharmacy => Api(nameof(SavePharmacy));
        public string PrescriptionUrl => Api(nameof(PrescriptionUrl));
        public string PrescriptionDetailsUrl => Api(nameof(PrescriptionDetailsUrl));
        #endregion

        #region Centers of excellence
        public string PolicyAddressUrl => Api(nameof(PolicyAddressUrl));
        public string ProvidersUrl => Api(nameof(ProvidersUrl));
        public string CountriesByNetworkUrl => Api(nameof(CountriesByNetworkUrl));
        public string ProvincesUrl => Api(nameof(ProvincesUrl));
        public string CitiesUrl => Api(nameof(CitiesUrl));
        public string SpecialtiesUrl => Api(nameof(SpecialtiesUrl));
        public string NetworksUrl => Api(nameof(NetworksUrl));
        #endregion

        #region Payment
        public string PaymentTokens => Api(nameof(PaymentTokens));
        public string PaymentSession => Api(nameof(PaymentSession));
        public string SubmitPayment => Api(nameof(SubmitPayment));
        public string ProcessPayment => Api(nameof(ProcessPayment));
        public string CheckTransactionStatus => Api(nameof(CheckTransactionStatus));
        public string SaveToken => Api(nameof(SaveToken));
        /// <summary>
        /// The only Api address with a trailing slash, so appending a card number gives
        /// {base}api/CheckBINInfo/{number}; a value appended to any other endpoint would run
        /// straight into its name.
        /// </summary>
        public string CheckBINInfo => Api(nameof(CheckBINInfo)) + "/";
        public string PixQrCodeUrl => Api(nameof(PixQrCodeUrl));
        public string PixStatus => Api(nameof(PixStatus));
        public string PixBZCountries => Api(nameof(PixBZCountries));
        public string PixBZStates => Api(nameof(PixBZStates));
        public string BZRegister => Api(nameof(BZRegister));
        public string FW_PaymentBDAPIUrl => Api(nameof(FW_PaymentBDAPIUrl));
        #endregion

        #region First Data
        /// <summary>
        /// Sits beside api/ rather than under it, and shares BaseUrl, so the dev switch moves it
        /// too.
        /// </summary>
        public string FD_APIUrl => $"{BaseUrl}firstdata/";
        /// <summary>
        /// Credentials are not tied to the dev switch: the same variables are read in both
        /// environments, and an unset or empty one gives the literal default shown.
        /// </summary>
        public string FD_APIKey => Setting("RENLEVEL_FD_API_KEY", "fd-api-key");
        public string FD_APISecret => Setting("RENLEVEL_FD_API_SECRET", "fd-api-secret");
        public string FD_TaToken => Setting("RENLEVEL_FD_TA_TOKEN", "fd-ta-token");

        /// <summary>
        /// Merchant token by issuer name followed by the payment type number, e.g. "BDIL1"; every
        /// issuer and payment type gets the configured token.
        /// </summary>
        public IReadOnlyDictionary<string, string> FD_MerchToken =>
            (from issuer in Enum.GetNames<IssuerEnum>()
             from type in Enum.GetValues<PaymentTypeEnum>()
             select $"{issuer}{(int)type}")
            .ToDictionary(key => key, _ => Setting("RENLEVEL_FD_MERCHANT_TOKEN", "fd-merchant-token"));
        #endregion

        #region Moneris
        /// <summary>
        /// Fixed, reading no environment variable, unlike the other Moneris settings.
        /// </summary>
        public string MNR_CountryCode => "CA";
        public string MNR_StoreId => Setting("RENLEVEL_MNR_STORE_ID", "mnr-store-id");
        public string MNR_APIToken => Setting("RENLEVEL_MNR_API_TOKEN", "mnr-api-token");

        /// <summary>
        /// The development environment sends Moneris requests in test mode.
        /// </summary>
        public bool MNR_TestMode => _accountInfoService.EnableDevEnvironment;
        #endregion
    }
}
