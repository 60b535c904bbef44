/*
 * Holds one payment in progress as settable properties: the chosen stored token, amount and
 * currency, processor, originator, payment and method types, the ACH and card-storing flags, and
 * the owner-address, eligibility-date and policy-detail fields.
 */
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.Model.Model.Payment;

namespace Renlevel.Mobile.MauiCore.Contracts.Model
{
    public interface IPaymentInfoService
    {
        PaymentTokenModel PaymentMethod { get; set; }

        decimal Amount { get; set; }

        string CurrencyCode { get; set; }

        PaymentProcessorTypeEnum ProcessorType { get; set; }

        PaymentOriginatorEnum OriginatorType { get; set; }

        PaymentTypeEnum PaymentType { get; set; }

        PaymentMethodTypeEnum PaymentMethodType { get; set; }

        bool ACH { get; set; }

        bool StoreCard { get; set; }

        /* Campos de RCL */
        bool? OwnerSameAddress { get; set; }

        DateTime? ElegibilityStartDate { get; set; }

        PolicyDetail PolicyDetails { get; set; }

        /// <summary>
        /// Typed as object, so a reader must cast it to whatever was stored.
        /// </summary>
        object Response { get; set; }
    }
}
