/*
 * Describes a payment notification as read by Newtonsoft.Json, where each JsonProperty maps a
 * snake_case key to a PascalCase property. FWMNotification carries the event type, its time and an
 * FWData body. FWData holds the source and target amounts and currencies, the status, references,
 * the country, card details in FWMPaymentMethod, and any extra key/value fields.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Renlevel.Mobile.Model.Model.Payment
{
    public class FWMNotification
    {
        /// <summary>
        /// With Newtonsoft's default enum handling, event_type may arrive either as the member name
        /// or as its number.
        /// </summary>
        [JsonProperty(PropertyName = "event_type")]
        public FWMEventTypes EventType { get; set; }
        [JsonProperty(PropertyName = "event_date")]
        public DateTime EventDate { get; set; }
        [JsonProperty(PropertyName = "data")]
        public FWData Data { get; set; }
    }
    public class FWData
    {
        [JsonProperty(PropertyName = "payment_id")]
        public string PaymentId { get; set; }

        /// <summary>
        /// Amounts are held as long integers, unlike the decimal amounts in FWPaymentResponse.
        /// </summary>
        [JsonProperty(PropertyName = "amount_from")]
        public long AmountFrom { get; set; }

        [JsonProperty(PropertyName = "currency_from")]
        public string CurrencyFrom { get; set; }

        [JsonProperty(PropertyName = "amount_to")]
        public long AmountTo { get; set; }

        [JsonProperty(PropertyName = "currency_to")]
        public string CurrencyTo { get; set; }

        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        /// <summary>
        /// The property is non-nullable, so a missing expiration_date leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "expiration_date")]
        public DateTime ExpirationDate { get; set; }

        [JsonProperty(PropertyName = "external_reference")]
        public string ExternalReference { get; set; }

        [JsonProperty(PropertyName = "country")]
        public string Country { get; set; }

        [JsonProperty(PropertyName = "payment_method")]
        public FWMPaymentMethod PaymentMethod { get; set; }

        /// <summary>
        /// Catch-all string map for the extra fields the payload lists. It stays null when the key
        /// is absent, since nothing here creates it.
        /// </summary>
        [JsonProperty(PropertyName = "fields")]
        public Dictionary<string, string> Fields { get; set; }

        /// <summary>
        /// Cancellation and failure details. These three strings are filled only when the payload
        /// includes them.
        /// </summary>
        [JsonProperty(PropertyName = "cancellation_reason")]
        public string CancellationReason { get; set; }

        [JsonProperty(PropertyName = "reason")]
        public string Reason { get; set; }

        [JsonProperty(PropertyName = "reason_code")]
        public string ReasonCode { get; set; }

    }

    public class FWMPaymentMethod
    {
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }
        [JsonProperty(PropertyName = "brand")]
        public string Brand { get; set; }
        [JsonProperty(PropertyName = "card_classification")]
        public string CardClassification { get; set; }
        [JsonProperty(PropertyName = "card_expiration")]
        public string CardExpiration { get; set; }
        [JsonProperty(PropertyName = "last_four_digits")]
        public string LastFourDigits { get; set; }
    }
}
