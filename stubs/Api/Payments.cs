// Stands in for the insurer's server: saved payment tokens, payment submission (card and token
// checks, ACH routing checksum, PIX and Flywire confirmations), and the card checks it uses.
using System.Globalization;
using System.Net;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model.App;
using Renlevel.Mobile.Model.Model.Payment;

namespace Api.Stubs;

public static class Payments
{
    public static void Map(WebApplication app, Data d)
    {
        app.Get("PaymentTokens", r => d.Policy(r.Int("policyId"))?.Tokens ?? new());
        app.Get("PaymentSession", r => d.PaymentSession.ToDictionary(k => k.Key, v => v.Value.Replace("{issuer}", r.Q("issuer")).Replace("{key}", r.Q("key"))));
        app.Post<PaymentRequest>("SubmitPayment", (q, r) => Submit(d, q));
        app.Post<PaymentRequest>("SaveToken", (q, r) =>
        {
            var p = d.Policy(q?.PolicyId) ?? d.PolicyByNumber(q?.PolicyNumber);
            if (p == null || string.IsNullOrEmpty(q.TokenId) || !(d.IssuedTokens.ContainsKey(q.TokenId) || p.Tokens.Any(t => t.Token == q.TokenId)))
                return Reject("Unknown payment token.");
            var parts = (q.AccountData ?? "").Split('|');
            var t = p.Tokens.FirstOrDefault(x => x.Token == q.TokenId);
            // ModifyToken changes a saved card; it saves none.
            if (t == null && q.ActionType == "ModifyToken") return Reject("No saved card with this token.");
            if (t == null) p.Tokens.Add(t = new PaymentTokenModel { Id = d.NextId++, Token = q.TokenId });
            d.IssuedTokens.TryGetValue(q.TokenId, out var card);
            t.PaymentMethodId = q.PaymentMethodId;
            t.AccountName = parts.ElementAtOrDefault(1) ?? card?.Name;
            t.AccountInfo1 = card != null ? "****" + card.Last4 : q.AccountNumber;
            t.AccountInfo2 = $"{(string.IsNullOrEmpty(parts[0]) ? card?.Brand : parts[0])}/{(string.IsNullOrEmpty(q.Country) ? card?.Country : q.Country)}";
            t.AccountInfo3 = parts.ElementAtOrDefault(2) ?? card?.Expiry;
            return new PaymentResponse { Status = HttpStatusCode.Created, TransactionStatus = TransactionStatusEnum.Approved, Token = t.Token, TransactionTag = $"K{t.Id}" };
        });
        // Flywire direct debit: the page's payment is processed here.
        app.Post<PaymentRequest>("ProcessPayment", (q, r) =>
        {
            var s = d.Flywire.FirstOrDefault(x => x.Reference == q?.AuthorizationNumber);
            if (s == null || s.Status != "completed" || s.Response.Response.PaymentMethod != "direct_debit")
                return new { success = false, message = "No completed direct debit for this reference." };
            Gateways.Record(d, s, "guaranteed");
            return new { success = true, message = "Processed", reference = s.Response.Response.Reference };
        });
    }

    public static PaymentResponse Reject(string reason) => new()
    {
        Status = HttpStatusCode.BadRequest, StatusDescription = reason, TransactionStatus = TransactionStatusEnum.Rejected, TransactionMessage = reason
    };

    static PaymentResponse Submit(Data d, PaymentRequest q)
    {
        var p = d.Policy(q?.PolicyId) ?? d.PolicyByNumber(q?.PolicyNumber);
        if (p == null) return Reject("Policy not found.");
        if (q.Amount <= 0) return Reject("The amount must be greater than zero.");
        var parts = (q.AccountData ?? "").Split('|');
        StringLocalizable method;

        var pix = d.Pix.FirstOrDefault(x => x.Pix.PIXId.ToString() == q.AuthorizationNumber)
            ?? (parts[0].StartsWith("PIX") ? d.Pix.LastOrDefault(x => x.PolicyId == p.PolicyId && x.Status == "paid") : null);
        if (pix != null)
            return pix.Status != "paid"
                ? new PaymentResponse { Status = HttpStatusCode.Created, TransactionStatus = TransactionStatusEnum.Pending, TransactionMessage = $"PIX {pix.Status}", TransactionTag = pix.Pix.Transaction }
                : Approved(q, pix.PaymentId, pix.Pix.Transaction);

        var fw = d.Flywire.FirstOrDefault(x => x.Reference == q.AuthorizationNumber);
        if (fw != null)
            return fw.PaymentId != 0 ? Approved(q, fw.PaymentId, fw.Response.Response.Reference)
                : new PaymentResponse { Status = HttpStatusCode.Created, TransactionStatus = TransactionStatusEnum.Pending, TransactionMessage = "Waiting for Flywire.", DataResponse = fw.Response };

        if (!string.IsNullOrEmpty(q.TokenId))
        {
            if (!d.IssuedTokens.ContainsKey(q.TokenId) && !p.Tokens.Any(t => t.Token == q.TokenId)) return Reject("Unknown payment token.");
            if (!string.IsNullOrEmpty(parts.ElementAtOrDefault(2)) && !Cards.Valid(parts[2])) return Reject("The card has expired.");
            method = Json.SL($"Card {parts[0]}", $"Tarjeta {parts[0]}", $"Cartão {parts[0]}");
        }
        else if (q.PaymentMethodId == (int)PaymentMethodTypeEnum.CreditCard)
        {
            if (!Cards.Luhn(q.AccountNumber)) return Reject("The card number is not valid.");
            if (!Cards.Valid(parts.ElementAtOrDefault(2))) return Reject("The card has expired.");
            method = Json.SL($"Card {parts[0]}", $"Tarjeta {parts[0]}", $"Cartão {parts[0]}");
        }
        else
        {
            if (!Cards.Aba(parts[0])) return Reject("The routing number is not valid.");
            if ((q.AccountNumber ?? "").Count(char.IsDigit) < 4) return Reject("The account number is not valid.");
            method = Json.SL("Bank draft (ACH)", "Débito bancario (ACH)", "Débito bancário (ACH)");
        }
        var pay = p.Pay(q.Amount, q.InvoiceNumber, method, d);
        return Approved(q, pay.PaymentId, $"T{pay.PaymentId}");
    }

    static PaymentResponse Approved(PaymentRequest q, int paymentId, string tag) => new()
    {
        Status = HttpStatusCode.Created, StatusDescription = "Approved", TransactionStatus = TransactionStatusEnum.Approved,
        TransactionMessage = "Approved", TransactionTag = tag, Token = q.TokenId, AuthorizationNumber = $"A{paymentId:D6}",
        AccountNumber = q.AccountNumber, AccountHolderName = (q.AccountData ?? "").Split('|').ElementAtOrDefault(1)
    };
}

public static class Cards
{
    public static bool Luhn(string number)
    {
        if (string.IsNullOrEmpty(number) || number.Length is < 12 or > 19 || !number.All(char.IsDigit)) return false;
        int sum = 0;
        for (int i = 0; i < number.Length; i++)
        {
            int n = number[number.Length - 1 - i] - '0';
            if (i % 2 == 1 && (n *= 2) > 9) n -= 9;
            sum += n;
        }
        return sum % 10 == 0;
    }

    // "MMyy": valid through the end of that month.
    public static bool Valid(string mmyy) =>
        DateTime.TryParseExact(mmyy, "MMyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var e) && e.AddMonths(1) > DateTime.Today;

    // ABA routing number: 9 digits, 3-7-1 weighted sum divisible by 10.
    public static bool Aba(string r) => r?.Length == 9 && r.All(char.IsDigit) && r.Select((c, i) => (c - '0') * new[] { 3, 7, 1 }[i % 3]).Sum() % 10 == 0;

    /// <summary>
    /// Any number starting with 2 counts as Mastercard and any starting with 6 as Discover here,
    /// which is wider than the networks' own prefix ranges: Mastercard's 2-series runs only from
    /// 2221 to 2720, and Discover takes only some 6-prefixes, such as 6011 and 65.
    /// </summary>
    public static string Brand(string number) => number switch
    {
        ['4', ..] => "Visa",
        ['3', '4' or '7', ..] => "American Express",
        ['5', >= '1' and <= '5', ..] or ['2', ..] => "Mastercard",
        ['6', ..] => "Discover",
        _ => "Card"
    };
}
