/*
 * Describes a shared, mutable record of the signed-in user and the active policy: credentials,
 * issuer, country and language, the user, member, contact and policy ids, member names, policy
 * number and status, payment and renewal figures, agent data, id-card flags, security claims and
 * configuration flags. Almost every member has both get and set, so any holder of the interface
 * can read or overwrite these values; ApplicationLanguageCode and CompletePolicyNumber are the
 * only read-only members. Its int ids and PolicyTypeEnum line up with the parameters the
 * repository and data-service contracts take, such as GetPolicyDetails(policyId, policyType).
 */
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;

namespace Renlevel.Mobile.MauiCore.Contracts.Model
{
    public interface IAccountInfoService
    {
        #region User

        // User name/issuer/countryId
        string UserName { get; set; }

        string Password { get; set; }

        int CountryId { get; set; }

        string Country { get; set; }

        /// <summary>
        /// Issuer from the issuer list
        /// </summary>
        IssuerEnum Issuer { get; set; }

        LanguageEnum ApplicationLanguage { get; set; }

        /// <summary>
        /// Read-only here, so callers cannot assign it; it can only be changed through whatever the
        /// implementation derives it from.
        /// </summary>
        string ApplicationLanguageCode { get; }
        #endregion

        #region Polizas

        int UserId { get; set; }

        int MemberId { get; set; }

        int ContactId { get; set; }


        List<MemberDetail> Members { get; set; }

        // Poliza Activa id
        int PolicyId { get; set; }

        // Correo del contacto
        string Email { get; set; }

        // Datos del Miembro Activo
        string MemberFullName { get; set; }

        string MemberFirstName { get; set; }

        string MemberMiddleName { get; set; }

        string MemberLastName { get; set; }

        string PolicyNumber { get; set; }

        string LegacyPolicyNumber { get; set; }

        /// <summary>
        /// Get-only, unlike PolicyNumber and LegacyPolicyNumber, so its value is produced by the
        /// implementation rather than assigned.
        /// </summary>
        string CompletePolicyNumber { get; }

        PolicyTypeEnum PolicyType { get; set; }

        PolicyStatusEnum PolicyStatus { get; set; }

        /// <summary>
        /// Nullable, like RenewalDate and DueDate, so null is allowed here while the bool and
        /// decimal members always hold a value.
        /// </summary>
        DateTime? FirstEffectiveDate { get; set; }

        // Datos del Pago de la Poliza
        bool AllowCertificatesToPay { get; set; }

        decimal PaymentBalance { get; set; }

        decimal Balance { get; set; }

        bool PaymentEnabled { get; set; }

        bool BalancePaid { get; set; }

        DateTime? RenewalDate { get; set; }

        DateTime? DueDate { get; set; }

        bool RenewalAddressConfirmed { get; set; }

        string PaymentBalanceInvoice { get; set; }

        // Datos del Agente
        int AgentId { get; set; }

        string AgentName { get; set; }

        bool IdCardAvailable { get; set; }

        bool IdCardsLoaded { get; set; }

        bool LoggedStored { get; set; }

        List<SecurityClaim> SecurityClaims { get; set; }

        bool ForceLoading { get; set; }
        #endregion

        #region configuration
        /// <summary>
        /// Configuration properties
        /// </summary>
        bool EnableDevEnvironment { get; set; }

        bool HasTeleMedicine { get; set; }

        bool HasPharmacy { get; set; }

        int LineOfBusiness { get; set; }
        #endregion
    }
}
