/*
 * Holds the signed-in account's session state. UserName, the logged-in flag, the
 * development-environment flag and the application language are read from and written to MAUI
 * Preferences on every access, so they survive restarts. All other properties are plain in-memory
 * values that last only as long as this object. The language properties chain together: the stored
 * language falls back to the device language, and the language code is derived from the stored
 * language.
 */
using Newtonsoft.Json;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.Localization;
using Microsoft.Maui.Storage;
using System.Collections.Generic;
using System;
using System.Globalization;

namespace Renlevel.Mobile.Maui.Services
{
    public class AccountInfoService : IAccountInfoService
    {
        private const string PasswordKey = "password_key";
        private const string UserNameKey = "username_key";

        private const string IssuerKey = "issuer_key";
        private const string LanguageKey = "language_key";
        private const string MemberIdKey = "memberid_key";
        private const string PolicyIdKey = "policyid_key";
        private const string EmailKey = "email_key";
        private const string IdCardAvailableKey = "idcardavailable_key";
        private const string LoggedKey = "logged_key";
        private const string EnableTouchIdKey = "enable_touchid_key";
        private const string EnableDevEnvironmentKey = "enable_development_url_key";

        /// <summary>
        /// Only SecurityClaims starts as an empty list; Members and the other reference properties
        /// stay null until they are set.
        /// </summary>
        public AccountInfoService()
        {
            SecurityClaims = new List<SecurityClaim>();
        }

        private void SaveAccountInformation()
        {
        }

        public string UserName
        {
            // Returns an empty string when nothing has been stored.
            get => Preferences.Default.Get(UserNameKey, string.Empty);
            set => Preferences.Default.Set(UserNameKey, value);
        }

        /// <summary>
        /// Kept in memory only, never written to Preferences, so it is lost on restart.
        /// </summary>
        public string Password
        {
            get;
            set;
        }

        public bool LoggedStored
        {
            get => Preferences.Default.Get(LoggedKey, false);
            set => Preferences.Default.Set(LoggedKey, value);
        }

        public bool EnableDevEnvironment
        {
            get => Preferences.Default.Get(EnableDevEnvironmentKey, false);
            set => Preferences.Default.Set(EnableDevEnvironmentKey, value);
        }

        public IssuerEnum Issuer { get; set; }

        static readonly string SettingsDefault = string.Empty;

        public LanguageEnum ApplicationLanguage
        {
            // Stored as an int. When nothing is stored, the device language is used: a device
            // culture such as "es-MX" has the two-letter name "es", so the result is Spanish.
            get => (LanguageEnum)Preferences.Default.Get(LanguageKey, (int)DeviceLanguage);
            set => Preferences.Default.Set(LanguageKey, (int)value);
        }

        /// <summary>
        /// Read-only code derived from ApplicationLanguage; any language other than these three
        /// falls back to "en".
        /// </summary>
        public string ApplicationLanguageCode
        {
            get
            {
                switch (ApplicationLanguage)
                {
                    case (LanguageEnum.English): return "en";
                    case (LanguageEnum.Spanish): return "es";
                    case (LanguageEnum.Portuguese): return "pt";
                    default: return "en";
                }
            }
        }

        public LanguageEnum DeviceLanguage
        {
            get
            {
                // Only the two-letter language part of the current UI culture is used, so "pt-BR"
                // and "pt-PT" both map to Portuguese.
                string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                switch (language)
                {
                    case ("en"): return LanguageEnum.English;
                    case ("es"): return LanguageEnum.Spanish;
                    case ("pt"): return LanguageEnum.Portuguese;
                    default: return LanguageEnum.English;
                }
            }
        }

        public int UserId { get; set; }

        public int MemberId { get; set; }

        public int ContactId { get; set; }

        public List<MemberDetail> Members { get; set; }

        public int PolicyId { get; set; }

        public int CountryId { get; set; }

        public string Country { get; set; }

        public PolicyStatusEnum PolicyStatus { get; set; }

        public DateTime? FirstEffectiveDate { get; set; }

        public bool AllowCertificatesToPay { get; set; }

        public decimal PaymentBalance { get; set; }

        public decimal Balance { get; set; }

        public bool PaymentEnabled { get; set; }

        public bool BalancePaid { get; set; }

        public DateTime? RenewalDate { get; set; }

        public DateTime? DueDate { get; set; }

        public bool RenewalAddressConfirmed { get; set; }

        public string PaymentBalanceInvoice { get; set; }

        public string Email { get; set; }

        public int AgentId { get; set; }

        public string AgentName { get; set; }

        public string MemberFullName { get; set; }

        public string MemberFirstName { get; set; }

        public string MemberMiddleName { get; set; }

        public string MemberLastName { get; set; }

        public string PolicyNumber { get; set; }

        public string LegacyPolicyNumber { get; set; }

        public string CompletePolicyNumber
        {
            // With PolicyNumber "P1" and LegacyPolicyNumber "L9" this yields "P1", a line break,
            // then "(L9)". Without a legacy number it yields just "P1".
            get => String.IsNullOrEmpty(LegacyPolicyNumber) ? (PolicyNumber) : (PolicyNumber + "\n" + "(" + LegacyPolicyNumber + ")");
        }

        public PolicyTypeEnum PolicyType { get; set; }

        public bool IdCardAvailable { get; set; }

        public bool IdCardsLoaded { get; set; }

        public List<SecurityClaim> SecurityClaims { get; set; }

        public bool ForceLoading { get; set; }

        public bool HasTeleMedicine { get; set; }

        public bool HasPharmacy { get; set; }

        public int LineOfBusiness { get; set; }
    }
}
