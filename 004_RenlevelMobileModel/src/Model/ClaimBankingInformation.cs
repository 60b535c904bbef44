/*
 * Banking details attached to a claim. They cover a primary bank and a second, intermediary bank,
 * each with matching name, street, apartment, location id, postal code, account number, SWIFT/IBAN
 * and ABA fields.
 */
using System;
namespace Renlevel.Mobile.Model.Model
{
    public class ClaimBankingInformation : BaseModel
    {
        /// <summary>
        /// ClaimId is a String here, while Claim.ClaimId is an Int32, so linking the two needs a
        /// conversion.
        /// </summary>
        public String ClaimId { get; set; }
        /// <summary>
        /// Nullable, like the other ids in this class, so an unset reference is null rather than 0.
        /// </summary>
        public Int32? ExistingBankAccountId { get; set; }
        public Int32? PaymentMethodId { get; set; }
        public Boolean IsPremiumPayment { get; set; }
        /// <summary>
        /// Holds an uploaded file's bytes; UploadedBankInfoFileName carries its name.
        /// </summary>
        public byte[] UploadedBankInfo { get; set; }
        public String UploadedBankInfoFileName { get; set; }
        public String BankName { get; set; }
        public String BankStreetAddress { get; set; }
        public String BankAptNumber { get; set; }
        public Int32? BankCountryId { get; set; }
        public Int32? BankProvinceId { get; set; }
        public Int32? BankCityId { get; set; }
        public String BankPostalCode { get; set; }
        public String BankABA { get; set; }
        public String BankSwiftIban { get; set; }
        public String AccountHolder { get; set; }
        public String AccountNumber { get; set; }
        public Int32? BankAccountTypeId { get; set; }
        public String IntermediaryBankName { get; set; }
        public String IntermediaryBankStreetAddress { get; set; }
        public String IntermediaryBankAptNumber { get; set; }
        public Int32? IntermediaryBankCountryId { get; set; }
        public Int32? IntermediaryBankProvinceId { get; set; }
        public Int32? IntermediaryBankCityId { get; set; }
        public String IntermediaryBankPostalCode { get; set; }
        public String IntermediaryAccountNumber { get; set; }
        public String IntermediarySwiftIban { get; set; }
        public String IntermediaryABA { get; set; }
    }
}
