// Stands in for the payment gateways the app reaches: First Data's token endpoint (HMAC checked), the
// Moneris gateway (for stubs/Moneris), the card BIN lookup, the hosted Flywire page with its
// notification flow, and the PIX (Braza) endpoints. Acts of the payer outside the app are plain HTTP
// calls: POST /flywire/pay, POST /flywire/settle and POST /pix/pay (see README).
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.Model.Model.Payment;

namespace Api.Stubs;

public static class Gateways
{
    static string Hex(string key, string text) =>
        Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(text))).ToLowerInvariant();

    // A token that stands for the card: 16 digits derived from the number, ending in its last four.
    static string Tokenize(Data d, string number, string expiry, string name, string brand)
    {
        var digits = new string(Hex("token", number).Where(char.IsDigit).Take(11).ToArray()).PadRight(11, '7');
        var token = "9" + digits + number[^4..];
        d.IssuedTokens[token] = new CardToken { Brand = brand ?? Cards.Brand(number), Last4 = number[^4..], Expiry = expiry, Name = name, Country = Bin(d, number) };
        return token;
    }

    static string Bin(Data d, string number) => d.Bins.Where(b => number.StartsWith(b.Key)).OrderByDescending(b => b.Key.Length).Select(b => b.Value).FirstOrDefault();

    static string Card(string number, string expiry, string cvv) =>
        !Cards.Luhn(number) ? "Invalid credit card number." : !Cards.Valid(expiry) ? "The card has expired."
        : cvv != null && !(cvv.Length is 3 or 4 && cvv.All(char.IsDigit)) ? "Invalid CVV." : null;

    public static void Map(WebApplication app, Data d)
    {
        app.MapPost("/firstdata/transactions/tokens", async (HttpRequest r) =>
        {
            var body = await new StreamReader(r.Body).ReadToEndAsync();
            return Server.Run(() =>
            {
                var h = r.Headers;
                if (h["apikey"] != Server.Setting("RENLEVEL_FD_API_KEY", "fd-api-key") || h["token"] != Server.Setting("RENLEVEL_FD_MERCHANT_TOKEN", "fd-merchant-token"))
                    return Server.Fail(401, "Invalid API key or merchant token.");
                var mac = Hex(Server.Setting("RENLEVEL_FD_API_SECRET", "fd-api-secret"), $"{h["apikey"]}{h["nonce"]}{h["timestamp"]}{h["token"]}{body}");
                if (h.Authorization != Convert.ToBase64String(Encoding.UTF8.GetBytes(mac)))
                    return Server.Fail(401, "HMAC validation failed.");
                var o = JObject.Parse(body);
                if ((string)o["ta_token"] != Server.Setting("RENLEVEL_FD_TA_TOKEN", "fd-ta-token")) return Server.Fail(401, "Invalid ta_token.");
                var c = o["credit_card"];
                string number = (string)c?["card_number"], expiry = (string)c?["expiry_date"], name = (string)c?["cardholder_name"];
                var error = Card(number, expiry, (string)c?["card_code"]);
                return error != null
                    ? new { correlation_id = Guid.NewGuid().ToString(), status = "failed", type = "FDToken", Error = new { messages = new[] { new { code = "card", description = error } } } }
                    : new FDTokenResults { correlation_id = Guid.NewGuid().ToString(), status = "success", type = "FDToken",
                        token = new FDTokenData { type = (string)c["type"], value = Tokenize(d, number, expiry, name, (string)c["type"]), cardholder_name = name, exp_date = expiry } };
            });
        });

        app.MapPost("/moneris/gateway", async (HttpRequest r) =>
        {
            var q = await Json.Read<JObject>(r);
            return Server.Run(() =>
            {
                var t = q?["Transaction"];
                string pan = (string)t?["Pan"], exp = (string)t?["ExpDate"];
                var error = (string)q?["StoreId"] != Server.Setting("RENLEVEL_MNR_STORE_ID", "mnr-store-id") || (string)q["ApiToken"] != Server.Setting("RENLEVEL_MNR_API_TOKEN", "mnr-api-token")
                    ? "Invalid store id or API token." : (string)t?["Type"] != "res_add_cc" ? "Unsupported transaction." : Card(pan, exp, null);
                if (error != null) return new { ResSuccess = "false", Complete = "false", Message = error, ResponseCode = "null" };
                var id = d.NextId++;
                return (object)new
                {
                    ResSuccess = "true", Complete = "true", Message = "Successfully registered CC details.", ReceiptId = $"R{id}",
                    DataKey = Tokenize(d, pan, exp, (string)t["CustId"], null), AuthCode = $"{id:D6}", ResDataMaskedPan = $"{pan[..4]}***{pan[^4..]}",
                    ResDataExpdate = exp, CardType = Cards.Brand(pan)[..1], ResponseCode = "001", ReferenceNum = $"M{id}"
                };
            });
        });

        app.MapPost("/api/CheckBINInfo/{number}", (string number) => Server.Run(() => Bin(d, number) is { } cc
            ? new { Bin = number, CountryCode = cc, Brand = Cards.Brand(number) } : Server.Fail(404, "BIN not found.")));

        // Flywire: the hosted page; its script's getFwResponse() gives "" until the payer acts.
        app.MapGet("/api/FW_PaymentBDAPIUrl", (HttpRequest r) => Server.Run(() =>
        {
            var key = r.QueryString.Value;
            // A session is shown until the page has given its response once; then the same query starts a new one.
            var s = d.Flywire.LastOrDefault(x => x.Query == key && !x.Served);
            if (s == null && d.PolicyByNumber(r.Q("PolicyNumber")) != null && r.Dec("Amount") > 0)
                d.Flywire.Add(s = new FwSession { Reference = $"BDI{d.NextId++}", Query = key, PolicyNumber = r.Q("PolicyNumber"), Amount = r.Dec("Amount"),
                    InvoiceNumber = r.Q("InvoiceNumber") });
            var response = s?.Response == null ? "" : JsonConvert.SerializeObject(s.Response);
            if (s?.Response != null) s.Served = true;
            var js = JsonConvert.ToString(response, '"', StringEscapeHandling.EscapeHtml);
            return Results.Content($"<!DOCTYPE html><html><head><title>Flywire</title></head><body><h1>{(s == null ? "Unknown policy or amount" : $"Pay {s.Amount:F2} USD, policy {s.PolicyNumber}")}</h1>"
                + $"<p>Reference {s?.Reference}: {s?.Status}</p><script>var fwResponse = {js};\nfunction getFwResponse() {{ return fwResponse; }}</script></body></html>", "text/html");
        }));
        app.MapPost("/flywire/pay", (HttpRequest r) => Server.Run(() => Pay(d, r)));
        app.MapPost("/flywire/settle", (HttpRequest r) => Server.Run(() =>
        {
            var s = d.Flywire.FirstOrDefault(x => x.Reference == r.Q("reference") && x.Response?.Response?.PaymentMethod == "bank_transfer");
            if (s == null) return Server.Fail(404, "No bank transfer with that reference.");
            Record(d, s, "guaranteed");
            return s.Flow;
        }));
        app.Get("CheckTransactionStatus", r => (object)d.Flywire.FirstOrDefault(x => x.Reference == r.Q("reference"))?.Flow ?? Server.Fail(404, "Reference not found."));

        // PIX
        app.Get("PixBZCountries", r => new BZCountryResponse { Country = d.BZCountries });
        app.Get("PixBZStates", r => new BZStateResponse { State = d.BZStates });
        app.Get("PixQrCodeUrl", r => Pix(d, r));
        app.Get("PixStatus", r =>
        {
            var c = d.Pix.FirstOrDefault(x => x.Pix.PIXUUId == r.Q("pixUUId"));
            if (c == null) return new BZPixStatusModel { ExceptionMessage = "FailedRequest" };
            if (c.Status == "pending" && c.Pix.ExpireAt < DateTime.Now) c.Status = "expired";
            // The app polls while the status is empty: a charge not yet paid answers no status.
            return new BZPixStatusModel { PixId = c.Pix.PIXId.ToString(), PixStatus = c.Status == "pending" ? "" : c.Status, V9853 = c.Pix.Transaction };
        });
        app.Post<BZCreateUserModelRequest>("BZRegister", (u, r) =>
        {
            var cpf = new string((u?.CPF ?? "").Where(char.IsDigit).ToArray());
            var errors = new List<string>();
            if (string.IsNullOrWhiteSpace(u?.Name)) errors.Add("Name is required.");
            if (!Cpf(cpf)) errors.Add("CPF is not valid.");
            else if (d.PixRegistered.ContainsKey(cpf)) errors.Add("CPF is already registered.");
            if (u?.Email?.Contains('@') != true) errors.Add("Email is not valid.");
            if ((u?.Cellphone ?? "").Count(char.IsDigit) < 8 || !d.BZCountries.Any(c => c.Id == u.CellphoneCountryId)) errors.Add("Cellphone is not valid.");
            if (u?.Address == null || string.IsNullOrWhiteSpace(u.Address.ZipCode) || string.IsNullOrWhiteSpace(u.Address.City) || !d.BZStates.Any(s => s.Id == u.Address.StateId))
                errors.Add("Address is not complete.");
            if (u?.Optin?.Accepted != true) errors.Add("The terms must be accepted.");
            if (errors.Count > 0)
                return new BZCreateUserModelResponse { Status = 400, Errors = errors.Select(e => new BZErrorModel { Status = 400, Error = "BadRequest", Message = e }).ToList() };
            d.PixRegistered[cpf] = u.Name;
            return new BZCreateUserModelResponse { Status = 201 };
        });
        app.MapPost("/pix/pay", (HttpRequest r) => Server.Run(() =>
        {
            var c = d.Pix.FirstOrDefault(x => x.Pix.PIXUUId == r.Q("pixUUId")) ?? d.Pix.LastOrDefault(x => x.Status == "pending" && r.Q("pixUUId") == null);
            if (c == null) return Server.Fail(404, "PIX charge not found.");
            if (c.Status == "pending" && c.Pix.ExpireAt < DateTime.Now) c.Status = "expired";
            if (c.Status != "pending") return Server.Fail(409, $"The charge is {c.Status}.");
            if (r.Q("amount") != null && r.Dec("amount") != c.Brl) c.Status = "amount_mismatch";
            else if (r.Q("cpf") != null && new string(r.Q("cpf").Where(char.IsDigit).ToArray()) != c.Pix.Doc) c.Status = "doc_mismatch";
            else
            {
                c.Status = "paid";
                c.PaymentId = d.Policy(c.PolicyId).Pay(c.Amount, c.InvoiceNumber, Json.SL("PIX", "PIX", "PIX"), d).PaymentId;
            }
            return new BZPixStatusModel { PixId = c.Pix.PIXId.ToString(), PixStatus = c.Status, V9853 = c.Pix.Transaction };
        }));
        // The id in the path is ignored in this stub: every charge gets the same blank white
        // 340x214 PNG from IdCards.Png(255), not an image of a QR code for its own payload.
        app.MapGet("/pix/qr/{id}.png", (string id) => Results.File(IdCards.Png(255), "image/png"));
    }

    static object Pix(Data d, HttpRequest r)
    {
        var p = d.PolicyByNumber(r.Q("reference"));
        var cpf = new string((r.Q("cpf") ?? "").Where(char.IsDigit).ToArray());
        var amount = r.Dec("amount");
        if (p == null) return new BZPixModel { ExceptionMessage = "FailedRequest" };
        if (!Cpf(cpf)) return new BZPixModel { ExceptionMessage = "InvalidCPF" };
        if (amount <= 0) return new BZPixModel { ExceptionMessage = "FailedQuotation" };
        var quoteId = r.Q("quotationId");
        if (!d.PixRegistered.TryGetValue(cpf, out var name))
        {
            quoteId = Guid.NewGuid().ToString();
            d.Quotes[quoteId] = new JObject { ["cpf"] = cpf, ["amount"] = amount };
            return new BZPixModel { ExceptionMessage = "UnregisteredUser", ExceptionData = new JObject { ["id"] = quoteId }.ToString(Formatting.None) };
        }
        if (quoteId != null && (!d.Quotes.TryGetValue(quoteId, out var q) || (string)q["cpf"] != cpf)) return new BZPixModel { ExceptionMessage = "FailedQuotation" };
        quoteId ??= Guid.NewGuid().ToString();
        decimal brl = Math.Round(amount * d.PixRate, 2), iof = Math.Round(brl * 0.0038m, 2), fees = Math.Round(brl * 0.01m, 2), total = brl + iof + fees;
        int id = d.NextId++;
        var uuid = Guid.NewGuid().ToString();
        var receipt = new JObject { ["FGNquantity"] = amount.ToString("F2"), ["BRLquantity"] = total.ToString("F2"), ["iof"] = iof.ToString("F2"), ["fees"] = fees.ToString("F2") };
        // In this stub, qrcode_content stops at tag 6304 with no value after it. An EMV BR Code
        // for PIX carries a four-hex-digit CRC16 there, so this text is not a payload a banking
        // app would accept.
        var pix = new JObject
        {
            ["qrcode_content"] = $"00020126580014br.gov.bcb.pix0136{uuid}5204000053039865406{total:F2}5802BR5913{name}6009SAO PAULO62070503***6304",
            ["pix_id"] = id, ["pix_uuid"] = uuid, ["expire_at"] = DateTime.Now.AddMinutes(15), ["image_url"] = $"{r.Base()}pix/qr/{uuid}.png",
            ["name"] = name, ["doc"] = cpf, ["transaction"] = $"BZ{id}",
            ["quotation"] = new JObject { ["id"] = quoteId, ["quote"] = d.PixRate.ToString("F4"), ["currency"] = "USD", ["preview_receipt"] = receipt, ["credit_card"] = receipt.DeepClone(), ["transaction"] = $"BZ{id}" }
        }.ToObject<BZPixModel>();
        d.Quotes.Remove(quoteId);
        d.Pix.Add(new PixCharge { Pix = pix, Amount = amount, Brl = total, PolicyId = p.PolicyId, InvoiceNumber = p.OpenInvoices.FirstOrDefault()?.InvoiceNumber });
        return pix;
    }

    static bool Cpf(string c)
    {
        if (c.Length != 11 || c.Distinct().Count() == 1) return false;
        for (int j = 9; j <= 10; j++)
            if (Enumerable.Range(0, j).Sum(i => (c[i] - '0') * (j + 1 - i)) * 10 % 11 % 10 != c[j] - '0') return false;
        return true;
    }

    // The payer completes (or cancels) the hosted page: method card, bank_transfer, direct_debit or cancel.
    static object Pay(Data d, HttpRequest r)
    {
        var s = r.Q("reference") is { } reference ? d.Flywire.FirstOrDefault(x => x.Reference == reference) : d.Flywire.LastOrDefault(x => x.Status == "open");
        if (s == null) return Server.Fail(404, "No open Flywire payment.");
        if (s.Status != "open") return Server.Fail(409, $"The payment is already {s.Status}.");
        var method = r.Q("method") ?? "card";
        string number = r.Q("card") ?? "4111111111111111", expiry = r.Q("expiry") ?? DateTime.Today.AddYears(3).ToString("MMyy");
        if (method == "card" && Card(number, expiry, null) is { } error) return Server.Fail(400, error);
        if (method is not ("card" or "bank_transfer" or "direct_debit" or "cancel")) return Server.Fail(400, "Unknown method.");
        s.Status = method == "cancel" ? "cancelled" : "completed";
        // The brand as the app writes it (upper case), so an unchanged brand is not reported as a change.
        var (brand, last4) = method == "card" ? (Cards.Brand(number).ToUpperInvariant(), number[^4..]) : (null, null);
        var fwRef = $"FW{d.NextId++}";
        s.Response = method == "cancel" ? new FWResponse { Status = "CancelledByUser", BDIReference = s.Reference } : new FWResponse
        {
            Status = "success", BDIReference = s.Reference,
            Response = new FWPaymentResponse
            {
                Reference = fwRef, BDReference = s.Reference, Signature = Hex(s.Reference, fwRef), Status = "success", PaymentMethod = method,
                Amount = s.Amount, AmountCurrency = "USD", PayerAmount = s.Amount, PayerAmountCurrency = "USD",
                BankTransferDueDate = method == "bank_transfer" ? DateTime.Today.AddDays(7) : default,
                // The hosted page tokenizes every card it takes, so the app never tokenizes a Flywire card itself.
                Token = method == "card" ? Tokenize(d, number, expiry, null, null) : null,
                Last4Digits = last4, CardType = brand,
                ExpirationMonth = method == "card" ? expiry[..2] : null, ExpirationYear = method == "card" ? "20" + expiry[2..] : null
            }
        };
        s.Flow.Requested = true;
        s.Flow.Initiated.Add(Note(s, 1, "initiated", method, brand, last4));
        if (method == "cancel") s.Flow.Cancelled.Add(Note(s, 6, "cancelled", method, null, null, cancel: "CancelledByUser"));
        else if (method == "card" && r.Q("result") == "failed") s.Flow.Failed.Add(Note(s, 5, "failed", method, brand, last4, "card_declined", "The card was declined by the bank."));
        else if (method == "card") Record(d, s, "guaranteed");
        return s.Response;
    }

    static FWMNotification Note(FwSession s, int type, string status, string method, string brand, string last4, string code = null, string reason = null, string cancel = null) => new()
    {
        EventType = (FWMEventTypes)type, EventDate = DateTime.Now,
        Data = new FWData
        {
            PaymentId = s.Response.Response?.Reference ?? s.Reference, AmountFrom = (long)(s.Amount * 100), CurrencyFrom = "USD", AmountTo = (long)(s.Amount * 100), CurrencyTo = "USD",
            Status = status, ExternalReference = s.Reference, Country = "US", ReasonCode = code, Reason = reason, CancellationReason = cancel,
            PaymentMethod = new FWMPaymentMethod { Type = method, Brand = brand, LastFourDigits = last4 }
        }
    };

    // The payment is guaranteed: it is recorded on the policy once.
    public static void Record(Data d, FwSession s, string status)
    {
        if (s.PaymentId != 0) return;
        var r = s.Response.Response;
        s.PaymentId = d.PolicyByNumber(s.PolicyNumber).Pay(s.Amount, s.InvoiceNumber, Json.SL($"Flywire {r.PaymentMethod}", $"Flywire {r.PaymentMethod}", $"Flywire {r.PaymentMethod}"), d).PaymentId;
        s.Flow.Guaranteed.Add(Note(s, 3, status, r.PaymentMethod, r.CardType, r.Last4Digits));
    }
}
