/*
 * Carries what a payment call needs in one BaseModel. That includes policy, certificate, invoice
 * and member identifiers, and integer codes for processor, payment, originator and user type. It
 * also holds the amount with its currency and token, account or check data, and the payer's name,
 * contact details and address. No logic runs here.
 */
using System;

namespace Renlevel.Mobile.Model.Model.Payment
{
    public class PaymentRequest : BaseModel
    {
        public string Issuer { get; set; }
        public int PolicyId { get; set; }
        /// <summary>
        /// This is the only nullable ID. Without a certificate it stays null, while PolicyId and
        /// ApplicationId default to 0.
        /// </summary>
        public int? CertificateId { get; set; }
        public int ApplicationId { get; set; }
        public string PolicyNumber { get; set; }
        public string InvoiceNumber { get; set; }
        public string MemberId { get; set; }
        public string ContactId { get; set; }
        public int ProcessorType { get; set; }
        public int PaymentType { get; set; }
        public int OriginatorType { get; set; }
       
        public string ActionType { get; set; }
        /// <summary>
        /// Payment Amount.
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// Currency code: USD, EUR and others
        /// </summary>
        public string CurrencyCode { get; set; }
        /// <summary>
        /// Country.
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// Payment token.
        /// </summary>
        public string TokenId { get; set; }
        public int PaymentMethodId { get; set; }

        public string AccountNumber { get; set; }
        public string AccountData { get; set; }
        public string CheckNumber { get; set; }
        public string CustomField { get; set; }

        public string User { get; set; }

        public int UserType { get; set; }
        /// <summary>
        /// Integer step counter carried with the request; its lowercase name is used as it stands.
        /// </summary>
        public int logStep { get; set; }
        public int PolicyPaymentType { get; set; }
        public string TransactionType { get; set; }

        public int CountryId { get; set; }
        public string LanguageCode { get; set; }

        /// <summary>
        /// Payer name, contact and address are separate strings here, not a nested address object
        /// as in FDRequest.
        /// </summary>
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public string PostalCode { get; set; }
        public string CountryCode { get; set; }

        public string TestingResponseStatus { get; set; }

        /// <summary>
        /// Authorization and reference numbers travel with the request as plain strings.
        /// </summary>
        public string AuthorizationNumber { get; set; }
        public string ReferenceNumber { get; set; }

    }
}
