/*
 * Models a tokenization reply as an HTTP status plus a results object, which in turn nests the
 * token type, value, cardholder name and expiry.
 */
using System;
using System.Net;

namespace Renlevel.Mobile.Model.Model.Payment
{
    public class FDTokenResponse
    {
        public HttpStatusCode status { get; set; }
        public FDTokenResults results { get; set; }

    }
    public class FDTokenResults
    {
        public String correlation_id { get; set; }
        /// <summary>
        /// This is separate from the outer HttpStatusCode: this one is a plain string read from the
        /// results body, so the two can differ.
        /// </summary>
        public String status { get; set; }
        public String type { get; set; }
        public String avs { get; set; }
        public String cvv2 { get; set; }
        public FDTokenData token { get; set; }
    }
    public class FDTokenData
    {
        public String type { get; set; }
        public String value { get; set; }
        public String cardholder_name { get; set; }
        public String exp_date { get; set; }
    }
}
