// Stands in for the Moneris payment gateway SDK (not served by any package feed here). Only the
// members PaymentRepository.GetMonerisCardPaymentToken calls. Instead of the gateway, Send posts the
// request as JSON to the server stand-in and reads the receipt from its JSON answer.
// Address: setting RENLEVEL_MONERIS_URL; if unset, {RENLEVEL_API_URL}moneris/gateway, and without
// that http://127.0.0.1:5080/moneris/gateway.
// Request (POST, application/json):
//   {"StoreId":"…","ApiToken":"…","ProcCountryCode":"CA","TestMode":false,"StatusCheck":false,
//    "Transaction":{"Type":"res_add_cc","Pan":"…","ExpDate":"MMyy as given","CryptType":"7",
//                   "CustId":"<policy number>","Email":"… (only when given)","GetCardType":"true"}}
// Answer: HTTP 2xx with a JSON object whose fields (any case; strings, booleans or numbers) are read
// as text: ResSuccess ("true"/"false"), Complete ("true"/"false"), Message, ReceiptId, DataKey (the
// token), AuthCode, ResDataMaskedPan, ResMaskedAccountNum, ResDataExpdate, ResCheckNum, CardType,
// ResAccountType, ResponseCode, ReferenceNum. A missing field reads as null. A non-2xx answer makes
// Send throw.
using System.Text;
using System.Text.Json;

namespace Moneris
{
    /// <summary>
    /// Vault transaction that adds a credit card and returns its data key.
    /// </summary>
    public class ResAddCC
    {
        internal Dictionary<string, string> Fields { get; } = new() { ["Type"] = "res_add_cc" };

        public void SetPan(string pan) => Fields["Pan"] = pan;
        public void SetExpDate(string expDate) => Fields["ExpDate"] = expDate;
        public void SetCryptType(string cryptType) => Fields["CryptType"] = cryptType;
        public void SetCustId(string custId) => Fields["CustId"] = custId;
        public void SetEmail(string email) => Fields["Email"] = email;
        public void SetGetCardType(string getCardType) => Fields["GetCardType"] = getCardType;
    }

    public class HttpsPostRequest
    {
        private string _procCountryCode;
        private bool _testMode;
        private string _storeId;
        private string _apiToken;
        private ResAddCC _transaction;
        private bool _statusCheck;
        private Receipt _receipt;

        public void SetProcCountryCode(string procCountryCode) => _procCountryCode = procCountryCode;
        public void SetTestMode(bool testMode) => _testMode = testMode;
        public void SetStoreId(string storeId) => _storeId = storeId;
        public void SetApiToken(string apiToken) => _apiToken = apiToken;
        public void SetTransaction(ResAddCC transaction) => _transaction = transaction;
        public void SetStatusCheck(bool statusCheck) => _statusCheck = statusCheck;

        /// <summary>
        /// Blocks until the answer arrives.
        /// </summary>
        public void Send()
        {
            var body = JsonSerializer.Serialize(new
            {
                StoreId = _storeId,
                ApiToken = _apiToken,
                ProcCountryCode = _procCountryCode,
                TestMode = _testMode,
                StatusCheck = _statusCheck,
                Transaction = _transaction?.Fields
            });
            using var client = new HttpClient();
            using var response = client.Send(new HttpRequestMessage(HttpMethod.Post, GatewayUrl())
            {
                Content = new StringContent(body, Encoding.UTF8, "application/json")
            });
            response.EnsureSuccessStatusCode();
            using var stream = response.Content.ReadAsStream();
            _receipt = new Receipt(JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(stream));
        }

        public Receipt GetReceipt() => _receipt;

        private static string GatewayUrl()
        {
            var url = Environment.GetEnvironmentVariable("RENLEVEL_MONERIS_URL");
            if (!string.IsNullOrEmpty(url))
                return url;
            var baseUrl = Environment.GetEnvironmentVariable("RENLEVEL_API_URL");
            baseUrl = string.IsNullOrEmpty(baseUrl) ? "http://127.0.0.1:5080/" : baseUrl;
            return baseUrl.TrimEnd('/') + "/moneris/gateway";
        }
    }

    public class Receipt
    {
        private readonly Dictionary<string, JsonElement> _fields;

        internal Receipt(Dictionary<string, JsonElement> fields)
        {
            _fields = new Dictionary<string, JsonElement>(fields ?? new(), StringComparer.OrdinalIgnoreCase);
        }

        private string Get(string name)
        {
            if (!_fields.TryGetValue(name, out var value) || value.ValueKind == JsonValueKind.Null)
                return null;
            return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
        }

        public string GetResSuccess() => Get("ResSuccess");
        public string GetComplete() => Get("Complete");
        public string GetMessage() => Get("Message");
        public string GetReceiptId() => Get("ReceiptId");
        public string GetDataKey() => Get("DataKey");
        public string GetAuthCode() => Get("AuthCode");
        public string GetResDataMaskedPan() => Get("ResDataMaskedPan");
        public string GetResMaskedAccountNum() => Get("ResMaskedAccountNum");
        public string GetResDataExpdate() => Get("ResDataExpdate");
        public string GetResCheckNum() => Get("ResCheckNum");
        public string GetCardType() => Get("CardType");
        public string GetResAccountType() => Get("ResAccountType");
        public string GetResponseCode() => Get("ResponseCode");
        public string GetReferenceNum() => Get("ReferenceNum");
    }
}
