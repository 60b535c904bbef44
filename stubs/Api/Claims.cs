// Stands in for the insurer's server: claims (listing and paging, files, temporary claims and their
// processing into claims), bank data for reimbursements, EOB and preview PDFs, and the medical-intake
// and provider-search endpoints.
using System.Net;
using Renlevel.Mobile.Model.Model;

namespace Api.Stubs;

public static class Claims
{
    static IEnumerable<ClaimDetail> Find(Data d, HttpRequest r)
    {
        var p = d.Policy(r.Int("policyId"));
        if (p == null) return Enumerable.Empty<ClaimDetail>();
        var list = r.Int("memberId") == 0 ? p.AllClaims : p.Claims.GetValueOrDefault(r.Int("memberId"), new());
        // dateType 1-5 with from/thru filters by service date; 0 is no filter.
        if (r.Int("dateType") > 0 && DateTime.TryParse(r.Q("from"), out var from) && DateTime.TryParse(r.Q("thru"), out var thru))
            list = list.Where(c => c.From >= from && c.From <= thru);
        return list.OrderByDescending(c => c.ClaimNumber);
    }

    static ClaimDetail Shown(ClaimDetail c)
    {
        var x = Json.Clone(c);
        x.FromThru = $"{c.From:MM/dd/yyyy} - {c.Thru:MM/dd/yyyy}";
        x.PendingDays = c.StatusId == 1 ? (DateTime.Today - (c.From ?? DateTime.Today)).Days : 0;
        x.EOBEnable = c.EnableEOB;
        return x;
    }

    static ClaimResponse Answer(HttpStatusCode s, string text, object data = null) => new() { Status = s, StatusDescription = text, DataResponse = data };

    public static void Map(WebApplication app, Data d)
    {
        app.Get("ClaimsUrl", r => Find(d, r).Skip(r.Int("skip")).Take(r.Q("take") == null ? 20 : r.Int("take")).Select(Shown).ToList());
        app.Get("TotalClaimsUrl", r => Find(d, r).Count());
        app.Get("ClaimDetailsUrl", r => d.Policies.SelectMany(p => p.AllClaims).FirstOrDefault(c => c.ClaimNumber.ToString() == r.Q("claimNumber")) is { } c
            ? Shown(c) : Server.Fail(404, "Claim not found."));
        app.Get("ClaimMembers", r => d.PolicyByNumber(r.Q("policyNumber"))?.MembersFor(DateTime.Today, true) ?? new());
        app.Get("MemberEligibilityYearsUrl", r => d.Policy(r.Int("policyId"))?.Members.Where(m => m.MemberId == r.Int("memberId") && m.MemberId != 0)
            .SelectMany(m => d.Policy(r.Int("policyId")).Years.Where(y => y.AddYears(1) > m.StartDate).Select(y => new MemberEligibilityYear
            { MemberEligibilityId = m.MemberEligibilityId, StartDate = y, EndDate = y.AddYears(1).AddDays(-1), Name = $"{y:MM/dd/yyyy} - {y.AddYears(1).AddDays(-1):MM/dd/yyyy}" })).ToList() ?? new());
        app.Get("CountriesUrl", r => d.Countries);
        app.Get("ClaimRules", r => Json.Clone<FastTrackRule>(d.ClaimRules.FirstOrDefault(x => (int)x.Issuer == r.Int("issuerId")
            && x.LineOfBusiness == r.Int("lineOfBusiness") && x.CountryId == r.Int("countryId"))) ?? new FastTrackRule { Diagnosis = new(), TypeOfServices = new() });
        app.Post<int>("BankAccounts", (memberId, r) => d.Policies.Select(p => p.BankInfo.GetValueOrDefault(memberId)).Where(b => b?.BankAccountId > 0)
            .Select(b => new BankAccount { BankAccountId = b.BankAccountId, Beneficiary = b.Beneficiary, AccountNumber = b.AccountNumber }).ToList());
        app.Post<int>("DefaultPaymentMethod", (memberId, r) => d.Policies.Select(p => p.BankInfo.GetValueOrDefault(memberId)).FirstOrDefault(b => b != null)
            ?? new DefaultBankInfoPaymentMethod());

        app.Post<ClaimFileTemp>("SaveClaimFile", (f, r) =>
        {
            if (string.IsNullOrEmpty(f?.Guid) || f.File == null || f.File.Length == 0)
                return Answer(HttpStatusCode.BadRequest, "The file is empty.");
            d.Files[f.Guid] = f;
            return Answer(HttpStatusCode.OK, "Saved", f.Guid);
        });
        app.Get("RemoveClaimFile", r => d.Files.Remove(r.Q("guid") ?? "") ? Answer(HttpStatusCode.OK, "Removed") : Answer(HttpStatusCode.NotFound, "File not found."));
        app.Post<ClaimTemp>("SaveClaimMultiple", (c, r) =>
        {
            var p = d.Policy(c?.PolicyId);
            if (p == null || !p.Members.Any(m => m.MemberId == c.MemberId && m.MemberId != 0))
                return Answer(HttpStatusCode.BadRequest, "Member not found on the policy.");
            if (c.ServiceDate == default || c.ServiceDate.Date > DateTime.Today)
                return Answer(HttpStatusCode.BadRequest, "The date of service is not valid.");
            if (c.Files == null || !c.Files.Any(f => f.ClaimFileTypeId == 1))
                return Answer(HttpStatusCode.BadRequest, "At least one bill is required.");
            var missing = c.Files.FirstOrDefault(f => !d.Files.ContainsKey(f.Guid ?? ""));
            if (missing != null)
                return Answer(HttpStatusCode.BadRequest, $"File {missing.Guid} was not received.");
            var id = d.NextId++;
            c.ClaimId = id;
            c.Files = c.Files.Select(f => d.Files[f.Guid]).ToList();
            d.TempClaims[id] = c;
            d.Submissions[id] = $"S{DateTime.Today:yyMMdd}{id}";
            return new ClaimResponse { Status = HttpStatusCode.OK, StatusDescription = "Saved", DataResponse = id, SubmissionNumber = d.Submissions[id] };
        });
        // Turns a stored temporary claim into a received claim of its member.
        app.Get("ProcessClaimDetail", r =>
        {
            if (!d.TempClaims.Remove(r.Int("id"), out var t))
                return Answer(HttpStatusCode.NotFound, "Temporary claim not found.");
            var p = d.Policy(t.PolicyId);
            foreach (var f in t.Files) d.Files.Remove(f.Guid);
            var claim = new ClaimDetail
            {
                ClaimId = d.NextId++,
                ClaimNumber = d.Policies.SelectMany(x => x.AllClaims).Select(x => x.ClaimNumber).DefaultIfEmpty(100000).Max() + 1,
                Status = Json.SL("Received", "Recibido", "Recebido"),
                StatusId = 1,
                From = t.ServiceDate,
                Thru = t.ServiceDate,
                BillingProvider = $"{t.Files.Count} file(s) in review",
                ClaimSubmissionNumber = d.Submissions[t.ClaimId.Value],
                ClaimConfirmationNumber = d.Submissions[t.ClaimId.Value]
            };
            (p.Claims.TryGetValue(t.MemberId, out var list) ? list : p.Claims[t.MemberId] = new()).Add(claim);
            return Answer(HttpStatusCode.OK, "Processed", claim.ClaimNumber);
        });
        app.Post<Claim>("SaveClaim", (c, r) => d.Policy(c?.PolicyId) is { } p && p.Members.Any(m => m.MemberId == c.MemberId && m.MemberId != 0)
            ? SaveSingle(d, p, c) : Answer(HttpStatusCode.BadRequest, "Member not found on the policy."));

        app.MapGet("/api/ViewReportEobUrl", (HttpRequest r) => Server.Run(() =>
        {
            var c = d.Policies.SelectMany(p => p.AllClaims).FirstOrDefault(x => x.ClaimId == r.Int("claimId") || x.ClaimNumber == r.Int("claimHeaderId"));
            if (c == null || !c.EnableEOB) return Server.Fail(404, "EOB not available.");
            return Pdf.File(new[] { "Explanation of benefits", $"Claim {c.ClaimNumber}  {c.Status?.GetValueByLanguage(r.Int("languageId") switch { 2 => "es", 3 => "pt", _ => "en" })}",
                $"Provider: {c.BillingProvider}", $"Service: {c.From:MM/dd/yyyy} - {c.Thru:MM/dd/yyyy}", $"Billed: {c.TotalBilledAmount:N2}",
                $"Ineligible: {c.TotalIneligibleAmount:N2}", $"Discount: {c.TotalDiscountAmount:N2}", $"Deductible: {c.TotalDeductibleAmount:N2}",
                $"Coinsurance: {c.TotalCoinsuranseAmount:N2}", $"Copay: {c.TotalCopayAmount:N2}", $"Paid: {c.TotalPaidAmount:N2}" });
        }));
        app.MapGet("/api/ClaimPreviewDocument", (HttpRequest r) => Server.Run(() => d.Merged.TryGetValue(r.Int("tempId"), out var imgs)
            ? Pdf.File(new[] { "Claim documents" }, imgs) : Server.Fail(404, "Preview not found.")));

        // Medical intake
        app.Post<Pharmacy>("SavePharmacy", (ph, r) =>
        {
            var p = d.Policies.FirstOrDefault(x => x.Members.Any(m => m.MemberId == ph?.MemberId && m.MemberId != 0));
            if (p == null) return Server.Fail(400, "Member not found.");
            d.Pharmacies.Add(ph);
            var m = p.Members.First(x => x.MemberId == ph.MemberId);
            p.Prescriptions.Add(new MedicalNotificationDetail { MedicalNotificationId = d.NextId++, CreatedDate = DateTime.Now, MemberName = $"{m.FirstName} {m.LastName}",
                Status = Json.SL("Received", "Recibido", "Recebido"), IntakeNumber = $"RX{d.NextId}", Diagnostic = ph.Diagnostic, DoctorName = ph.DoctorName,
                PhoneNumber = ph.MemberPhone, PrescriptionImg = ph.PrescriptionFrontPhoto });
            // The app reads the answer as an HttpResponseMessage (MedicalIntakeRepository), so it gets that shape.
            return new { StatusCode = 200, ReasonPhrase = "Saved" };
        });
        app.Get("PrescriptionUrl", r => d.Policy(r.Int("policyId"))?.Prescriptions.OrderByDescending(x => x.CreatedDate).ToList() ?? new());
        app.Get("PrescriptionDetailsUrl", r => (object)d.Policies.SelectMany(p => p.Prescriptions).FirstOrDefault(x => x.IntakeNumber == r.Q("intakeNumber"))
            ?? Server.Fail(404, "Prescription not found."));

        // Provider search: countries, provinces, cities and specialties are those of the network's providers.
        IEnumerable<SeedProvider> InNetwork(HttpRequest r) => d.Providers.Where(p => p.NetworkIds.Contains(r.Int("networkId")));
        bool Offers(ProviderResponse p, ProviderSpecialty s) => p.Specialties.Split(',', StringSplitOptions.TrimEntries).Contains(s.Name);
        app.Get("PolicyAddressUrl", r => d.Policy(r.Int("policyId"))?.Addresses ?? new());
        app.Get("NetworksUrl", r => d.Networks);
        app.Get("CountriesByNetworkUrl", r => d.Countries.Where(c => InNetwork(r).Any(p => p.Country == c.Name)).ToList());
        app.Get("ProvincesUrl", r => d.Provinces.Where(p => p.CountryId == r.Int("countryId") && InNetwork(r).Any(x => x.Province == p.Name)).ToList());
        app.Get("CitiesUrl", r => d.Cities.Where(c => c.CountryId == r.Int("countryId") && (r.Int("provinceId") == 0 || c.ProvinceId == r.Int("provinceId"))
            && InNetwork(r).Any(x => x.City == c.Name)).ToList());
        app.Get("SpecialtiesUrl", r => d.Specialties.Where(s => InNetwork(r).Any(p => Offers(p, s))).ToList());
        app.Post<ProviderRequest>("ProvidersUrl", (q, r) => d.Providers
            .Where(p => (q?.NetworkId ?? 0) == 0 || p.NetworkIds.Contains(q.NetworkId))
            .Where(p => (q?.SpecialtyId ?? 0) == 0 || d.Specialties.Any(s => s.ProviderSpecialtyId == q.SpecialtyId && Offers(p, s)))
            .Where(p => (q?.LanguageId ?? 0) == 0 || p.LanguageIds.Contains(q.LanguageId))
            .Where(p => string.IsNullOrEmpty(q?.Country) || p.Country == q.Country)
            .Where(p => string.IsNullOrEmpty(q?.City) || p.City == q.City)
            .Skip((q?.Index ?? 0) * Math.Max(q?.Size ?? 0, 1)).Take(q?.Size > 0 ? q.Size : 20).Select(Json.Clone<ProviderResponse>).ToList());
    }

    static ClaimResponse SaveSingle(Data d, Policy p, Claim c)
    {
        var claim = new ClaimDetail { ClaimId = d.NextId++, ClaimNumber = d.Policies.SelectMany(x => x.AllClaims).Select(x => x.ClaimNumber).DefaultIfEmpty(100000).Max() + 1,
            Status = Json.SL("Received", "Recibido", "Recebido"), StatusId = 1, From = c.ClaimDate, Thru = c.ClaimDate, BillingProvider = "In review",
            ClaimSubmissionNumber = $"S{DateTime.Today:yyMMdd}{d.NextId}" };
        (p.Claims.TryGetValue(c.MemberId, out var list) ? list : p.Claims[c.MemberId] = new()).Add(claim);
        return new ClaimResponse { Status = HttpStatusCode.OK, StatusDescription = "Saved", DataResponse = claim.ClaimId, SubmissionNumber = claim.ClaimSubmissionNumber };
    }
}
