/*
 * Models a tokenize webhook body: an auth code, the card with its token, masked number, brand and
 * expiry, an error flag with its reason, and gateway reference fields.
 */
using System.Collections.Generic;

namespace Renlevel.Mobile.Model.Model.Payment
{
    public class FdTokenizeWebHookRequest
    {
        public string AuthCode { get; set; }
        public FdCard Card { get; set; }
        public bool Error { get; set; }
        public FdTokenizeWebError Reason { get; set; }
        public string GatewayRefId { get; set; }
        public string GatewayReason { get; set; }
        public Dictionary<string, string> ZeroDollarAuth { get; set; }
    }

    public class FdCard
    {
        public string Bin { get; set; }
        public string Brand { get; set; }
        public FdExpDate Exp { get; set; }
        public string Last4 { get; set; }
        public string Name { get; set; }
        public string Token { get; set; }
        public string Masked { get; set; }
    }

    public class FdExpDate
    {
        /// <summary>
        /// Month and year are integers, so any leading zeros in the source value are not kept.
        /// </summary>
        public int Month { get; set; }
        public int Year { get; set; }
    }
}
