/*
 * Handles payment calls three ways. Most methods forward their arguments to the app's payment
 * endpoints through the injected rest service. Card tokenization for FD is posted directly to the
 * FD API with an HMAC-signed set of headers, and Moneris card tokenization runs synchronously
 * through that client library. Both tokenizers split the request's AccountData on '|' but read its
 * segments differently, and both map the provider's reply onto a PaymentResponse with an
 * HttpStatusCode. Keys, tokens and addresses all come from a UrlConstants instance built in the
 * constructor.
 */
using Newtonsoft.Json;

using Renlevel.Mobile.MauiCore.Contracts.Model;
using Renlevel.Mobile.MauiCore.Contracts.Repository;
using Renlevel.Mobile.MauiCore.Contracts.Services;
using Renlevel.Mobile.MauiCore.Utility;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.Model.Model.Payment;

namespace Renlevel.Mobile.MauiCore.Repositories
{
    public class PaymentRepository : IPaymentRepository
    {
        private readonly IRestService _restService;
        private UrlConstants _urlConstants;

        public PaymentRepository(IRestService restService, IAccountInfoService accountInfoService)
        {
            _restService = restService;
            _urlConstants = new UrlConstants(accountInfoService);
        }

        public async Task<List<PaymentTokenModel>> GetPaymentTokens(int policyId, int memberId)
        {
            return await _restService.GetAsync<List<PaymentTokenModel>>(_urlConstants.PaymentTokens, new { policyId, memberId });

        }

        public async Task<Dictionary<string, string>> GetFDPaymentSession(PaymentRequest request)
        {
            // The caller's request object is changed here: AccountNumber and AccountData are
            // emptied before the call. Only Issuer and PaymentType are sent, the latter under the
            // name key.
            request.AccountNumber = string.Empty;
            request.AccountData = string.Empty;
            return await _restService.GetAsync<Dictionary<string, string>>(_urlConstants.PaymentSession, new { issuer = request.Issuer, key = request.PaymentType });
        }

        public async Task<PaymentResponse> GetFirstDataCardPaymentToken(PaymentRequest request)
        {
            // AccountData needs at least four '|'-separated segments, read as type, cardholder
            // name, expiry and card code, so "t|n|e|c" fills them in that order. Fewer segments
            // make the indexing throw IndexOutOfRangeException. The card number comes from
            // AccountNumber instead.
            string[] infoArray = request.AccountData.Split('|');
            string apiKey = _urlConstants.FD_APIKey;
            // The key is Issuer and PaymentType joined with no separator, so the values "A" and
            // "B" give "AB".
            string token = _urlConstants.FD_MerchToken[$"{request.Issuer}{request.PaymentType}"];
            string nonce = GenerateNonce();
            // Milliseconds since the Unix epoch on the UTC clock, with the fraction cut off by the
            // cast. The same value is both signed and sent as a header, so it is taken only once.
            long timestamp = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
            var objPayload = new
            {
                type = "FDToken",
                credit_card = new
                {
                    type = infoArray[0],
                    cardholder_name = infoArray[1],
                    card_number = request.AccountNumber,
                    expiry_date = infoArray[2],
                    card_code = infoArray[3]
                },
                apply_validation = "true",
                ta_token = _urlConstants.FD_TaToken
            };
            // The signature covers this serialized text, so renaming or reordering the payload's
            // properties changes the signed bytes.
            string jsonPayload = Newtonsoft.Json.JsonConvert.SerializeObject(objPayload);
            string signature = GenerateHmac(apiKey, _urlConstants.FD_APISecret, token, nonce, timestamp.ToString(), jsonPayload);

            // Apikey, token, nonce and timestamp are the exact strings fed to GenerateHmac, so
            // they must stay paired with the signature.
            var setHeaders = new
            {
                apikey = apiKey,
                token = token,
                Accept = "application/json",
                Authorization = signature,
                nonce = nonce,
                timestamp = timestamp.ToString()
            };
            FDTokenResults responsefd = await _restService.PostAsync<FDTokenResults>($"{_urlConstants.FD_APIUrl}transactions/tokens", objPayload, setHeaders);
            return new PaymentResponse
            {
                Status = responsefd?.status == "success" ? System.Net.HttpStatusCode.Created : System.Net.HttpStatusCode.BadRequest,
                Token = responsefd?.token?.value
            };
        }

        public PaymentResponse GetMonerisCardPaymentToken(PaymentRequest request)
        {
            // Preset failure result. If reading the receipt throws, only StatusDescription is
            // replaced by the exception message, so Status stays InternalServerError and
            // TransactionStatus stays Failed.
            PaymentResponse result = new()
            {
                Status = System.Net.HttpStatusCode.InternalServerError,
                TransactionStatus = TransactionStatusEnum.Failed,
                StatusDescription = "ReceiptNull"
            };
            // Segments 1 to 3 are read here as cardholder name, expiry and optional email. At
            // least four segments are therefore required even though segment 0 is ignored.
            string[] infoArray = request.AccountData.Split('|');
            Moneris.ResAddCC resAddCC = new();
            resAddCC.SetPan(request.AccountNumber);
            resAddCC.SetExpDate(infoArray[2]);
            resAddCC.SetCryptType("7");
            resAddCC.SetCustId(request.PolicyNumber);
            if (!string.IsNullOrEmpty(infoArray[3]))
            {
                resAddCC.SetEmail(infoArray[3]);
            }
            resAddCC.SetGetCardType("true");
            Moneris.HttpsPostRequest mpgReq = new();
            mpgReq.SetProcCountryCode(_urlConstants.MNR_CountryCode);
            if (_urlConstants.MNR_TestMode)
            {
                mpgReq.SetTestMode(true);
            }
            mpgReq.SetStoreId(_urlConstants.MNR_StoreId);
            mpgReq.SetApiToken(_urlConstants.MNR_APIToken);
            mpgReq.SetTransaction(resAddCC);
            mpgReq.SetStatusCheck(false);
            mpgReq.Send();
            try
            {
                Moneris.Receipt receipt = mpgReq.GetReceipt();
                result = new()
                {
                    Status = bool.Parse(receipt.GetResSuccess()) ? (bool.Parse(receipt.GetComplete()) ? System.Net.HttpStatusCode.Created : System.Net.HttpStatusCode.ExpectationFailed) : System.Net.HttpStatusCode.Unauthorized,
                    StatusDescription = receipt.GetMessage(),
                    TransactionTag = receipt.GetReceiptId(),
                    TransactionStatus = !bool.Parse(receipt.GetComplete()) ? TransactionStatusEnum.Failed : TransactionStatusEnum.Approved,
                    TransactionMessage = receipt.GetMessage(),
                    Token = receipt.GetDataKey(),
                    AuthorizationNumber = receipt.GetAuthCode(),
                    AccountHolderName = infoArray[1],
                    AccountNumber = request.PaymentMethodId == (int)PaymentMethodTypeEnum.CreditCard ? !string.IsNullOrEmpty(receipt.GetResDataMaskedPan()) ? ("*****" + receipt.GetResDataMaskedPan().Substring(receipt.GetResDataMaskedPan().Length - 5)) : string.Empty :
                        !string.IsNullOrEmpty(receipt.GetResMaskedAccountNum()) ? ("*****" + receipt.GetResMaskedAccountNum().Substring(receipt.GetResMaskedAccountNum().Length - 5)) : string.Empty,
                    ExtNumber = request.PaymentMethodId == (int)PaymentMethodTypeEnum.CreditCard ? receipt.GetResDataExpdate() : receipt.GetResCheckNum(),
                    ExtType = request.PaymentMethodId == (int)PaymentMethodTypeEnum.CreditCard ? receipt.GetCardType() : receipt.GetResAccountType(),
                    DataResponse = new
                    {
                        Code = receipt.GetResponseCode(),
                        ReferenceNum = receipt.GetReferenceNum()
                    }
                };
            }
            catch (Exception e)
            {
                result.StatusDescription = e.Message;
            }
            return result;
        }

        public async Task<PaymentResponse> SubmitPayment(PaymentRequest paymentInfo)
        {
            return await _restService.PostAsync<PaymentResponse>(_urlConstants.SubmitPayment, paymentInfo);
        }

        public async Task<object> ProcessPayment(PaymentRequest paymentInfo)
        {
            return await _restService.PostAsync<object>(_urlConstants.ProcessPayment, paymentInfo);
        }

        public async Task<object> CheckTransactionStatus(string reference)
        {
            return await _restService.GetAsync<object>(_urlConstants.CheckTransactionStatus, new { reference });
        }

        public async Task<PaymentResponse> SaveToken(PaymentRequest tokenInfo)
        {
            return await _restService.PostAsync<PaymentResponse>(_urlConstants.SaveToken, tokenInfo);
        }

        public async Task<object> CheckBINInfo(string cardNumber)
        {
            // The card number is appended directly to the base address, and the body is null.
            return await _restService.PostAsync<object>($"{_urlConstants.CheckBINInfo}{cardNumber}", null);
        }
        /// <summary>
        /// Concatenates apiKey, nonce, timestamp, token and payload in that order and signs them
        /// with HMAC-SHA256 keyed by the UTF-8 secret. It then Base64-encodes the lowercase hex
        /// text of the digest, not the raw bytes: 32 digest bytes give 64 hex characters and an
        /// 88-character result.
        /// </summary>
        public static string GenerateHmac(string apiKey, string apiSecret, string token, string nonce, string currentTimestamp, string payload)
        {
            string concatenatedParams = apiKey + nonce + currentTimestamp + token + payload;
            string hmacEncoded;
            try
            {
                var hmac = PCLCrypto.WinRTCrypto
                    .MacAlgorithmProvider
                    .OpenAlgorithm(PCLCrypto.MacAlgorithm.HmacSha256)
                    .CreateKey(System.Text.Encoding.UTF8.GetBytes(apiSecret));
                hmacEncoded = BitConverter.ToString(PCLCrypto.WinRTCrypto.CryptographicEngine.Sign(hmac, System.Text.Encoding.UTF8.GetBytes(concatenatedParams)));
                hmacEncoded = hmacEncoded.Replace("-", "").ToLower();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(hmacEncoded));
        }

        public static string GenerateNonce()
        {
            // The upper bound is exclusive, so the nonce is a decimal string from 123400 to
            // 9999998, six or seven digits long.
            return System.Security.Cryptography.RandomNumberGenerator.GetInt32(123400, 9999999).ToString();
        }

        public async Task<BZPixModel> GetPixQRCode(string reference, string cpf, decimal amount, string quotationId = null)
        {
            return await _restService.GetAsync<BZPixModel>(_urlConstants.PixQrCodeUrl, new { reference, cpf, amount, quotationId });
        }

        public async Task<BZPixStatusModel> GetPixStatus(string pixUUId)
        {
            return await _restService.GetAsync<BZPixStatusModel>(_urlConstants.PixStatus, new { pixUUId });
        }

        public async Task<BZCountryResponse> GetBZCountries()
        {
            return await _restService.GetAsync<BZCountryResponse>(_urlConstants.PixBZCountries, null);
        }

        public async Task<BZStateResponse> GetBZStates()
        {
            return await _restService.GetAsync<BZStateResponse>(_urlConstants.PixBZStates, null);
        }

        public async Task<BZCreateUserModelResponse> CreateBZUser(BZCreateUserModelRequest user)
        {
            return await _restService.PostAsync<BZCreateUserModelResponse>(_urlConstants.BZRegister, user);
        }
    }
}
