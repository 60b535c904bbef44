/*
 * Reports a payment outcome: the HTTP status and its text, a transaction status enum and message,
 * a token, an authorization number and account details.
 */
using Newtonsoft.Json;
using Renlevel.Mobile.Model.Enums;
using System;
using System.Net;

namespace Renlevel.Mobile.Model.Model.Payment
{
    public class PaymentResponse : BaseModel
    {
        public HttpStatusCode Status { get; set; }
        public string StatusDescription { get; set; }
        public string TransactionTag { get; set; }
        public TransactionStatusEnum TransactionStatus { get; set; }
        public string TransactionMessage { get; set; }
        public string Token { get; set; }
        /// <summary>
        /// Typed as object, so any payload fits; readers must cast or convert it to the type they
        /// expect.
        /// </summary>
        public Object DataResponse { get; set; }
        public string AuthorizationNumber { get; set; }
        public string AccountHolderName { get; set; }
        public string RoutingNumber { get; set; }
        public string AccountNumber { get; set; }
        public string ExtNumber { get; set; }
        public string ExtType { get; set; }
    }
}
