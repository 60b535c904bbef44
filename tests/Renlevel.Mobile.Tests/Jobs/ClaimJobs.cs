/*
 * Drives the claims pages through the fixture's text commands: each test logs in as the member
 * account, opens Claims from the drawer and checks the rendered screen, page type names, questions
 * and the phone's Said log. Claims and AcceptTheClaimTerms build the shared starting points, and
 * every flow begins with a login, which logs out first, so tests don't depend on where the shared
 * app was left. The offline tests wrap a single step in app.Offline so only that step's requests
 * fail, then answer the error question and check the page is neither left busy nor crashed.
 */
using Renlevel.Mobile.Localization;
using Xunit;

namespace Renlevel.Mobile.Tests.Jobs;

[Collection("app")]
public class ClaimJobs(AppFixture app)
{
    // A 1x1 PNG, as a photo from the phone's gallery.
    private static readonly string Photo = WritePhoto();

    /// <summary>
    /// Runs once, from the static field initializer, and writes to a fixed temp path; the returned
    /// path is the text Answer hands to the file picker question.
    /// </summary>
    private static string WritePhoto()
    {
        var path = Path.Combine(Path.GetTempPath(), "renlevel-bill.png");
        File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg=="));
        return path;
    }

    /// <summary>
    /// Returns the screen after the member pick, because J24 parses the claim total and list size
    /// from that text.
    /// </summary>
    private string Claims()
    {
        app.Login("member", "Member#2024");
        app.Open(Strings.Claims);
        return app.Pick(Strings.PickMember, 0);
    }

    /// <summary>Opens a new claim from the claims list and ticks its terms.</summary>
    private void AcceptTheClaimTerms()
    {
        Claims();
        app.Tap("[button " + Strings.SubmitClaim);
        // app.N("[ ]") finds the first unchecked box on the form, and "check" ticks it so Next can
        // go on.
        app.Run($"check {app.N("[ ]")}");
    }

    [Fact]
    public void J24_ClaimsPerMemberWithTotalAndPaging()
    {
        var screen = Claims();
        // Captures the digits of the numbered element two lines below the total label, after a
        // line ending in a colon: for "Total\nX:\n  12. 35\n" the group is "35".
        var total = System.Text.RegularExpressions.Regex.Match(screen, Strings.TotalClaim + @"\n.*:\n\s*\d+\. (\d+)\n").Groups[1].Value;
        // More than 20 claims are needed so the first page of 20 rows is smaller than the total,
        // and scrolling has more to load.
        Assert.True(int.Parse(total) > 20, screen);
        Assert.Contains("[list: 20 items]", screen);
        // Scrolling the scroll area must load every remaining row, so the list count then equals
        // the parsed total.
        Assert.Contains($"[list: {total} items]", app.Run($"scroll {app.N("[scroll area]")}"));
    }

    [Fact]
    public void J25_ClaimDetailOpensItsEob()
    {
        Claims();
        // Select picks row 0 of the first "[list:" element on the screen.
        app.Select(0);
        Assert.Equal("ClaimDetailView", app.Page.GetType().Name);
        app.Tap(Strings.ViewEOB);
        // Said records what the phone opened, so the EOB shows up as a URL carrying the claim id.
        Assert.Contains("ViewReportEobUrl?claimId=", app.Said);
    }

    [Fact]
    public void J26_SubmitANewClaimWithABill()
    {
        AcceptTheClaimTerms();
        app.Tap("[button " + Strings.Next);
        Assert.Equal("ClaimMultipleView", app.Page.GetType().Name);
        // Picking the member fills the date field with today's date, in the yyyy-MM-dd form the
        // screen shows.
        Assert.Contains($"[date: {DateTime.Today:yyyy-MM-dd}]", app.Pick(Strings.PickMember, 0));
        // Types a service date a week back, in the same format as the date field.
        app.Run($"type {app.N("[date")} {DateTime.Today.AddDays(-7):yyyy-MM-dd}");
        app.Tap("[button " + Strings.SelectFiles);
        app.Tap("[button " + Strings.SelectFiles);
        // Answer gives the photo path to the picker question the second tap left on top.
        app.Answer(Photo);
        app.Tap("[toolbar " + Strings.Continue);
        app.Tap("[button " + Strings.SubmitClaim);
        Assert.Contains(Strings.Successful, app.Question);
    }

    [Fact]
    public void J27_AttachPreviewAndDeleteClaimFiles()
    {
        AcceptTheClaimTerms();
        app.Tap("[button " + Strings.Next);
        // The after argument skips past the Medical records label, so the Select files button of
        // that section is tapped.
        app.Tap("[button " + Strings.SelectFiles, app.N(Strings.MedicalRecords));
        app.Tap("[button " + Strings.SelectFiles);
        Assert.Contains("[list: 1 items]", app.Answer(Photo));
        app.Tap("[button " + Strings.Preview);
        // The preview URL is read from Said, as the first http address with a numeric tempId.
        var preview = System.Text.RegularExpressions.Regex.Match(app.Said, @"http\S*ClaimPreviewDocument\?tempId=\d+").Value;
        // Fetched straight from the server with the fixture's HttpClient; OK means the temporary
        // preview file exists.
        Assert.Equal(System.Net.HttpStatusCode.OK, app.Http.GetAsync(preview).Result.StatusCode);
        app.Tap("iconclose.png");
        // The close icon removes the attached file, so the list falls back to zero rows.
        Assert.Contains("[list: 0 items]", app.Screen);
        app.Tap("[button " + Strings.SelectFiles);
        app.Answer(Photo);
        app.Tap("[toolbar " + Strings.Continue);
        // After Continue the same preview address answers 404, showing the temporary file was
        // removed once the claim's files were sent.
        Assert.Equal(System.Net.HttpStatusCode.NotFound, app.Http.GetAsync(preview).Result.StatusCode);
    }

    /// <summary>A lost network while the claims list or the claim form opens shows an error, and the page stays usable.</summary>
    [Fact]
    public void J24_ClaimPagesOpenedOfflineShowAnError()
    {
        app.Login("member", "Member#2024");
        // Only opening the claims list runs offline; the login before it is online.
        app.Offline(() => app.Open(Strings.Claims));
        Assert.NotNull(app.Question);
        // Answer returns the screen, and no "[busy" marker there means the loading indicator was
        // cleared after the failure.
        Assert.DoesNotContain("[busy", app.Answer("OK"));
        // Starts again from a fresh login, since AcceptTheClaimTerms calls Login, which logs out
        // first.
        AcceptTheClaimTerms();
        app.Offline(() => app.Tap("[button " + Strings.Next));
        Assert.NotNull(app.Question);
        Assert.DoesNotContain("[busy", app.Answer("OK"));
        Assert.DoesNotContain("app crashed", app.Said);
    }

    /// <summary>A lost network while choosing the member, previewing, sending the files, cleaning the preview or submitting shows an error each time.</summary>
    [Fact]
    public void J26_NewClaimOfflineShowsErrorsAndStaysUsable()
    {
        AcceptTheClaimTerms();
        app.Tap("[button " + Strings.Next);
        // Choosing the second member offline makes its reload fail and raise a question.
        app.Offline(() => app.Pick(Strings.PickMember, 1));
        Assert.NotNull(app.Question);
        app.Answer("OK");
        app.Tap("[button " + Strings.SelectFiles);
        app.Tap("[button " + Strings.SelectFiles);
        app.Answer(Photo);
        app.Offline(() => app.Tap("[button " + Strings.Preview));
        Assert.Contains(Strings.ServiceProblem, app.Question);
        app.Answer("OK");
        // Previews again while online, so a temporary preview exists for the offline Continue to
        // fail to clean.
        app.Tap("[button " + Strings.Preview);
        app.Offline(() => app.Tap("[toolbar " + Strings.Continue));
        // The offline Continue fails both sending the files and cleaning the preview, leaving two
        // service questions stacked; both are answered next.
        Assert.Equal(2, app.Phone.Questions.Count(q => q.Text.Contains(Strings.ServiceProblem)));
        app.Answer("OK");
        app.Answer("OK");
        app.Offline(() => app.Tap("[button " + Strings.SubmitClaim));
        Assert.NotNull(app.Question);
        Assert.DoesNotContain("[busy", app.Answer("OK"));
        Assert.DoesNotContain("app crashed", app.Said);
    }
}
