// Stands in for the insurer's REST server and the payment gateways the app calls, on 127.0.0.1.
// Settings: --urls or ASPNETCORE_URLS (default http://127.0.0.1:5080); --seed FILE, a seed file for tries
// (default Seed.json next to the program; the state is kept in memory only);
// RENLEVEL_FD_API_KEY / RENLEVEL_FD_API_SECRET as UrlConstants reads them.
// Endpoints are /api/{UrlConstants property name}, as UrlConstants builds them.
using Api.Stubs;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();

Server.D = Data.Load(builder.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "Seed.json"));
Server.Config = builder.Configuration;
var d = Server.D;

// User
app.Post<User>("LoginUrl", (u, r) =>
{
    var s = d.Users.FirstOrDefault(x => string.Equals(x.UserName, u?.UserName?.Trim(), StringComparison.OrdinalIgnoreCase));
    if (s == null || s.Password != u.Password)
        return new User { UserName = "The user name or password is incorrect." };
    var user = Json.Clone<User>(s);
    user.Password = null;
    var p = d.Policy(s.PolicyId);
    if (p != null)
    {
        var pay = p.WithPayment();
        user.Members = p.MembersFor(p.CurrentYear, true);
        user.Balance = pay.Balance;
        user.PaymentBalance = pay.DuePaymentBalance > 0 ? pay.DuePaymentBalance : pay.NextPayment;
        user.DueDate = p.OpenInvoices.FirstOrDefault()?.DueDate;
        user.RenewalAddressConfirmed = p.OpenInvoices.All(i => i.IsAddressConfirmed);
    }
    return user;
});
app.Get("SecurityClaimsUrl", r => d.Users.FirstOrDefault(x => x.UserId == r.Int("userId")) is { } s
    ? s.Permissions.Select(x => new SecurityClaim { Permission = x.Replace("*", s.Issuer?.ToString()) }).ToList() : new List<SecurityClaim>());
app.Get("MemberIdCardUrl", r => IdCards.Card(r, d, false));
app.Get("MemberRxIdCardUrl", r => IdCards.Card(r, d, true));

// Settings
app.Get("LanguagesUrl", r => d.Languages);
app.Get("ContactsUrl", r => d.Contacts.GetValueOrDefault(Enum.TryParse<IssuerEnum>(r.Q("issuerId"), out var i) ? i.ToString() : "") ?? d.Contacts["Default"]);
app.Get("LinksUrl", r =>
{
    var carrier = d.Policy(r.Int("policyId"))?.DomesticCarrierId;
    return d.Links.Where(l => l.DomesticCarrierId == null || l.DomesticCarrierId == carrier).ToList();
});
app.Post<List<byte[]>>("MergeFile", (images, r) =>
{
    if (images == null || images.Count == 0 || images.Any(i => i == null || i.Length == 0))
        return Server.Fail(400, "No images to merge.");
    var id = d.NextId++;
    d.Merged[id] = images;
    return id;
});
app.Get("CleanTempFile", r => { d.Merged.Clear(); return true; });
app.Get("CurrenciesUrl", r => d.Currencies);

// Policy
object Detail(HttpRequest r) => (object)d.Policy(r.Int("policyId"))?.WithPayment() ?? Server.Fail(404, "Policy not found.");
app.Get("PolicyDetailsUrl", Detail);
app.Get("PolicyGeneralInfoUrl", Detail);
app.Get("PolicyContactInfoUrl", Detail);
app.Get("PolicyPaymentInfoUrl", Detail);
app.Get("AgentDetailsUrl", r => (object)d.Agents.GetValueOrDefault(r.Int("agentId")) ?? Server.Fail(404, "Agent not found."));
app.Get("InvoicesDetailsUrl", r => d.Policy(r.Int("policyId"))?.InvoicesFor(r.Date("from")) ?? new());
app.Get("PaymentsDetailsUrl", r => d.Policy(r.Int("policyId"))?.Payments.Where(x => Policy.InYear(x.PaymentDate, r.Date("from")))
    .OrderByDescending(x => x.PaymentDate).ToList() ?? new());
app.Get("PolicyYearsUrl", r => d.Policy(r.Int("policyId"))?.Years.Select(y => new PolicyYear { StartDate = y }).ToList() ?? new());
app.Get("PolicyDocumentsUrl", r => d.PolicyByNumber(r.Q("policyNumber"))?.Documents ?? new());
app.Get("PolicyDocumentDetailUrl", r => Pdf.Document(d, r.Int("documentId")));
app.Get("ViewPolicyDocumentUrl", r => Pdf.Document(d, r.Int("documentId")));
app.Get("PolicyMembersDetailsUrl", r => d.Policy(r.Int("policyId"))?.MembersFor(r.Date("from"), false) ?? new());
app.Get("PolicyMembersDetailsByStatusUrl", r => d.Policy(r.Int("policyId"))?.MembersFor(r.Date("from"), true) ?? new());
app.Post<Newtonsoft.Json.Linq.JObject>("UpdateAddressConfirmed", (b, r) =>
{
    var p = d.Policy((int?)b?["policyId"]);
    if (p == null) return false;
    var from = (DateTime?)b["elegibilityStartDate"] ?? DateTime.MinValue;
    foreach (var i in p.Invoices.Where(i => i.DueDate >= from && p.Remaining(i) > 0))
        i.IsAddressConfirmed = (bool)b["value"];
    return true;
});
app.Get("PolicyDomesticCarrier", r => d.Policy(r.Int("policyId")) is { } p
    ? new PolicyDomesticCarrier { PolicyId = p.PolicyId, DomesticCarrierId = p.DomesticCarrierId, CreatedDate = p.Years.Min(), StartDate = p.Years.Min() }
    : Server.Fail(404, "Policy not found."));
app.Get("TelemedicineUrl", r =>
{
    var p = d.Policies.FirstOrDefault(x => x.Members.Any(m => m.MemberId == r.Int("memberId") && m.MemberId != 0));
    if (p == null) return new TeleMedicineResult { Response = (int)TeleMedicineResultEnum.Error };
    return p.Identifications.TryGetValue(r.Int("memberId"), out var id) && !string.IsNullOrEmpty(id)
        ? new TeleMedicineResult { Response = (int)TeleMedicineResultEnum.Ok, Url = $"{r.Base()}telemedicine/visit?memberId={r.Int("memberId")}&countryId={r.Int("countryId")}" }
        : new TeleMedicineResult { Response = (int)TeleMedicineResultEnum.MissCpf };
});
app.MapGet("/telemedicine/visit", (HttpRequest r) => Results.Content($"<html><body><h1>Telemedicine</h1><p>Member {r.Int("memberId")}: a doctor will join shortly.</p></body></html>", "text/html"));
app.Post<Newtonsoft.Json.Linq.JObject>("Log", (b, r) => { d.Log.Add(b); return true; });

Claims.Map(app, d);
Payments.Map(app, d);
Gateways.Map(app, d);

app.Run();
