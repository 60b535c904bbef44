// Stands in for the insurer's server: its data (loaded from Seed.json) and the state it keeps while
// it runs (payments, claims, tokens, PIX charges, Flywire sessions).
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Renlevel.Mobile.Model.Model;
using Renlevel.Mobile.Model.Model.App;
using Renlevel.Mobile.Model.Model.Payment;

namespace Api.Stubs;

public class SeedUser : User
{
    // "*" in a permission stands for the user's issuer name, e.g. "Pay.Premium.*".
    public List<string> Permissions { get; set; } = new();
}

// A provider with the networks it belongs to and the languages it is served in (ids of Languages).
public class SeedProvider : ProviderResponse
{
    public List<int> NetworkIds { get; set; } = new();
    public List<int> LanguageIds { get; set; } = new();
}

// The fast-track claim rule of an issuer, line of business and country.
public class SeedRule : FastTrackRule
{
    public Renlevel.Mobile.Model.Enums.IssuerEnum Issuer { get; set; }
    public int LineOfBusiness { get; set; }
    public int CountryId { get; set; }
}

public class Policy
{
    public int PolicyId { get; set; }
    public int DomesticCarrierId { get; set; }
    public PolicyDetail Detail { get; set; }
    // MemberId 0 is the family-total row; DeductibleDetails hold the maximums per type
    // (TypeId 1: deductible, 2: out of pocket), the used part is computed from the claims.
    public List<MemberDetail> Members { get; set; } = new();
    public Dictionary<int, string> Identifications { get; set; } = new();
    public List<DateTime> Years { get; set; } = new();
    public List<InvoiceDetail> Invoices { get; set; } = new();
    public Dictionary<int, decimal> Paid { get; set; } = new();
    public List<PaymentDetail> Payments { get; set; } = new();
    public List<DocumentDetail> Documents { get; set; } = new();
    public List<PaymentTokenModel> Tokens { get; set; } = new();
    public Dictionary<int, List<ClaimDetail>> Claims { get; set; } = new();
    public Dictionary<int, DefaultBankInfoPaymentMethod> BankInfo { get; set; } = new();
    public List<MedicalNotificationDetail> Prescriptions { get; set; } = new();
    public List<ContactAddress> Addresses { get; set; } = new();

    public DateTime CurrentYear => Years.Where(y => y <= DateTime.Today).DefaultIfEmpty(DateTime.Today).Max();
    static bool Open(InvoiceDetail i) => i.StatusId is 93001 or 93007;
    public decimal Remaining(InvoiceDetail i) => Open(i) ? i.Amount - Paid.GetValueOrDefault(i.InvoiceId) : 0;
    public List<InvoiceDetail> OpenInvoices => Invoices.Where(i => Remaining(i) > 0).OrderBy(i => i.DueDate).ToList();

    // Fills the payment part of the policy detail from the open invoices.
    public PolicyDetail WithPayment()
    {
        var d = Json.Clone(Detail);
        var open = OpenInvoices;
        var next = open.FirstOrDefault(i => i.DueDate > DateTime.Today);
        d.Balance = open.Sum(Remaining);
        d.DuePaymentBalance = open.Where(i => i.DueDate <= DateTime.Today).Sum(Remaining);
        d.NextPayment = next == null ? 0 : Remaining(next);
        d.NextPaymentDue = next?.DueDate ?? open.FirstOrDefault()?.DueDate ?? DateTime.MinValue;
        d.ContactIdentifications ??= new();
        // the policy's deductibles: the family total of the current policy year
        d.DeductibleDetails = MembersFor(CurrentYear, false).FirstOrDefault(m => m.MemberId == 0)?.DeductibleDetails ?? new();
        return d;
    }

    public List<InvoiceDetail> InvoicesFor(DateTime from) => Invoices.Where(i => InYear(i.DueDate, from)).OrderBy(i => i.DueDate)
        .Select(i => { var c = Json.Clone(i); if (Remaining(i) > 0) c.Amount = Remaining(i); return c; }).ToList();

    public static bool InYear(DateTime? d, DateTime from) => d >= from && d < from.AddYears(1);

    public IEnumerable<ClaimDetail> AllClaims => Claims.Values.SelectMany(c => c);

    // Members of the policy year with what each has used of its maximums, family total last.
    public List<MemberDetail> MembersFor(DateTime from, bool activeOnly)
    {
        var end = from.AddYears(1);
        var list = Members.Where(m => m.MemberId == 0 || (m.StartDate < end && (m.EndDate == null || m.EndDate >= from)))
            .Where(m => !activeOnly || (m.MemberId != 0 && m.MemberStatus == Renlevel.Mobile.Model.Enums.MemberStatusEnum.Active))
            .Select(Json.Clone).ToList();
        foreach (var m in list.Where(m => m.MemberId != 0))
            foreach (var d in m.DeductibleDetails ??= new())
            {
                var claims = Claims.GetValueOrDefault(m.MemberId, new()).Where(c => InYear(c.From, from));
                d.Deductible = Math.Min(d.Maximum, claims.Sum(c => d.TypeId == 1 ? c.TotalDeductibleAmount : c.TotalCoinsuranseAmount + c.TotalCopayAmount));
            }
        foreach (var d in list.FirstOrDefault(m => m.MemberId == 0)?.DeductibleDetails ?? new())
            d.Deductible = Math.Min(d.Maximum, list.Where(m => m.MemberId != 0).SelectMany(m => m.DeductibleDetails).Where(x => x.TypeId == d.TypeId).Sum(x => x.Deductible));
        return list;
    }

    // Records a payment: the named invoice first, then the oldest open ones; paid invoices change status.
    public PaymentDetail Pay(decimal amount, string invoiceNumber, StringLocalizable method, Data data)
    {
        var left = amount;
        foreach (var i in OpenInvoices.OrderBy(i => i.InvoiceNumber == invoiceNumber ? 0 : 1))
        {
            var part = Math.Min(left, Remaining(i));
            Paid[i.InvoiceId] = Paid.GetValueOrDefault(i.InvoiceId) + part;
            left -= part;
            if (Remaining(i) == 0)
            {
                i.StatusId = 93006;
                i.Status = new StringLocalizable { EN = "Paid", ES = "Pagada", PT = "Paga" };
            }
            if (left <= 0) break;
        }
        var p = new PaymentDetail { PaymentId = data.NextId++, Amount = amount, PaymentDate = DateTime.Now, PaymentMethod = method,
            Status = new StringLocalizable { EN = "Confirmed", ES = "Confirmado", PT = "Confirmado" } };
        Payments.Add(p);
        return p;
    }
}

public class CardToken { public string Brand, Last4, Expiry, Name, Country; }
public class PixCharge { public BZPixModel Pix; public string Status = "pending"; public decimal Amount, Brl; public int PolicyId, PaymentId; public string InvoiceNumber; }
public class FwSession
{
    public string Reference, Query, Status = "open", PolicyNumber, InvoiceNumber;
    public decimal Amount;
    public bool Served;
    public int PaymentId;
    public FWResponse Response;
    public FWMNotificationFlow Flow = new();
}

public class Data
{
    public int NextId { get; set; } = 9000;
    public List<SeedUser> Users { get; set; }
    public List<Policy> Policies { get; set; }
    public Dictionary<int, AgentDetail> Agents { get; set; }
    public List<Language> Languages { get; set; }
    // by issuer name; "Default" is the list for any other issuer
    public Dictionary<string, List<MobileContact>> Contacts { get; set; }
    public List<Link> Links { get; set; }
    public Dictionary<string, string> Bins { get; set; }
    public Dictionary<string, string> PixRegistered { get; set; }
    public decimal PixRate { get; set; }
    public List<BZCountry> BZCountries { get; set; }
    public List<BZState> BZStates { get; set; }
    public List<Currency> Currencies { get; set; }
    public List<Country> Countries { get; set; }
    public List<Network> Networks { get; set; }
    public List<Province> Provinces { get; set; }
    public List<City> Cities { get; set; }
    public List<ProviderSpecialty> Specialties { get; set; }
    public List<SeedProvider> Providers { get; set; }
    public List<SeedRule> ClaimRules { get; set; }
    public Dictionary<string, string> PaymentSession { get; set; }
    // state added while running
    public Dictionary<string, ClaimFileTemp> Files { get; set; } = new();
    public Dictionary<int, ClaimTemp> TempClaims { get; set; } = new();
    public Dictionary<int, string> Submissions { get; set; } = new();
    public Dictionary<int, List<byte[]>> Merged { get; set; } = new();
    public Dictionary<string, CardToken> IssuedTokens { get; set; } = new();
    public List<PixCharge> Pix { get; set; } = new();
    public Dictionary<string, JObject> Quotes { get; set; } = new();
    public List<FwSession> Flywire { get; set; } = new();
    public List<Pharmacy> Pharmacies { get; set; } = new();
    public List<object> Log { get; set; } = new();

    public Policy Policy(int? id) => Policies.FirstOrDefault(p => p.PolicyId == id);
    public Policy PolicyByNumber(string n) => Policies.FirstOrDefault(p => p.Detail.PolicyNumber == n);

    // Seed dates are written for the seed's "Today"; they move by whole months to the current one
    // so due dates and policy years stay near today.
    public static Data Load(string path)
    {
        var root = JObject.Parse(System.IO.File.ReadAllText(path));
        var today = root.Value<DateTime>("Today");
        int months = (DateTime.Today.Year - today.Year) * 12 + DateTime.Today.Month - today.Month;
        foreach (var v in root.Descendants().OfType<JValue>().Where(v => v.Type == JTokenType.Date).ToList())
            v.Value = ((DateTime)v.Value).AddMonths(months);
        return root.ToObject<Data>(JsonSerializer.Create(Json.Settings));
    }
}
