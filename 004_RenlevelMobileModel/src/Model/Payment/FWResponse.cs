/*
 * Models a payment reply. FWResponse, a BaseModel, carries an overall status, error text, a
 * reference and the nested FWPaymentResponse. The nested type groups its fields by region:
 * tracking references and a signature, the payment status and method, the processed and payer
 * amounts with their currencies, a bank-transfer due date, a token and card details.
 */
using Newtonsoft.Json;
using System;

namespace Renlevel.Mobile.Model.Model.Payment
{
    public class FWResponse : BaseModel
    {
        /// <summary>
        /// Both this class and FWPaymentResponse map a key named status, and each reads it at its
        /// own nesting level.
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }
        [JsonProperty(PropertyName = "error")]
        public string Error { get; set; }
        [JsonProperty(PropertyName = "bdiReference")]
        public string BDIReference { get; set; }
        [JsonProperty(PropertyName = "response")]
        public FWPaymentResponse Response { get; set; }
    }

    public class FWPaymentResponse
    {
        #region ****Track****

        [JsonProperty(PropertyName = "reference")]
        public string Reference { get; set; }
        /// <summary>
        /// The single-underscore JSON key is mapped to BDReference.
        /// </summary>
        [JsonProperty(PropertyName = "_")]
        public string BDReference { get; set; }
        [JsonProperty(PropertyName = "sig")]
        public string Signature { get; set; }

        #endregion

        #region ****Metodo de Pago****

        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }
        [JsonProperty(PropertyName = "paymentMethod")]
        public string PaymentMethod { get; set; }

        #endregion

        #region ****Amount del pago procesado por First****

        /// <summary>
        /// Amount and PayerAmount are decimals, each paired with its own currency string, so the
        /// two can be in different currencies.
        /// </summary>
        [JsonProperty(PropertyName = "amount")]
        public decimal Amount { get; set; }
        [JsonProperty(PropertyName = "amountCurrency")]
        public string AmountCurrency { get; set; }

        #endregion

        #region ****Amount desde la moneda del Pagador****
        [JsonProperty(PropertyName = "payerAmount")]
        public decimal PayerAmount { get; set; }
        [JsonProperty(PropertyName = "payerAmountCurrency")]
        public string PayerAmountCurrency { get; set; }
        #endregion

        #region *****Banco***

        /// <summary>
        /// The property is non-nullable, so when no due date is sent it stays DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "bankTransferDueDate")]
        public DateTime BankTransferDueDate { get; set; }


        #endregion

        #region ****Tokenizacion****

        [JsonProperty(PropertyName = "token")]
        public string Token { get; set; }

        #endregion

        #region ****Informacion Tarjeta****

        /// <summary>
        /// The digits key feeds Last4Digits and the type key feeds CardType. Expiry month and year
        /// stay strings.
        /// </summary>
        [JsonProperty(PropertyName = "digits")]
        public string Last4Digits { get; set; }
        [JsonProperty(PropertyName = "type")]
        public string CardType { get; set; }
        [JsonProperty(PropertyName = "expirationMonth")]
        public string ExpirationMonth { get; set; }
        [JsonProperty(PropertyName = "expirationYear")]
        public string ExpirationYear { get; set; }
        #endregion
    }


}
