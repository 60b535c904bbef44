/*
 * Holds the data for a payment as plain settable properties with no logic of their own: the chosen
 * token, amount, currency, processor, originator, payment and method types, flags, policy details
 * and a loosely typed response. Callers fill and read it in whatever order they need.
 */
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.Model.Model.Payment;

namespace Renlevel.Mobile.MauiCore.Model
{
    public class PaymentInfoService : IPaymentInfoService
    {
        public PaymentTokenModel PaymentMethod { get; set; }
        public decimal Amount { get; set; }
        public string CurrencyCode { get; set; }
        public PaymentProcessorTypeEnum ProcessorType { get; set; }
        public PaymentOriginatorEnum OriginatorType { get; set; }
        public PaymentTypeEnum PaymentType { get; set; }
        public PaymentMethodTypeEnum PaymentMethodType { get; set; }
        public bool ACH { get; set; }
        public bool StoreCard { get; set; }
        /// <summary>
        /// Nullable, so an unanswered state stays distinct from an explicit false.
        /// </summary>
        public bool? OwnerSameAddress { get; set; }
        public DateTime? ElegibilityStartDate { get; set; }

        public PolicyDetail PolicyDetails { get; set; }
        public object Response { get; set; }
    }
}
