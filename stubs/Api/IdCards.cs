// Stands in for the insurer's server: ID cards (front and back per member, card-size PNGs drawn with
// SkiaSharp in a system font: the member's name and id, policy number and issuer on the front, the
// customer-service phone of the policy's issuer on the back).
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;
using SkiaSharp;

namespace Api.Stubs;

public static class IdCards
{
    public static object Card(HttpRequest r, Data d, bool rx)
    {
        var p = d.Policy(r.Int("policyId"));
        var m = p?.Members.FirstOrDefault(x => x.MemberId != 0 && (r.Int("memberId") == 0 || x.MemberId == r.Int("memberId")));
        if (m == null) return Server.Fail(404, "Member not found.");
        var types = rx ? new[] { DocumentTypeEnum.FrontRxIDCard, DocumentTypeEnum.BackRxIDCard } : new[] { DocumentTypeEnum.FrontIdCard, DocumentTypeEnum.BackIdCard };
        var phone = (d.Contacts.GetValueOrDefault(p.Detail.Issuer) ?? d.Contacts["Default"]).FirstOrDefault(c => c.ContactType == ContactTypeEnum.Phone1)?.Contact;
        byte[] Face(int i) => i == 0 ? Png(255, p.Detail.Issuer + (rx ? " Rx" : ""), $"{m.FirstName} {m.LastName}", $"Member ID {m.MemberId}", $"Policy {p.Detail.PolicyNumber}")
            : Png(220, "Customer service", phone);
        if (r.Q("idCardType") != null)
            return types.Contains((DocumentTypeEnum)r.Int("idCardType"))
                ? Results.File(Face(Array.IndexOf(types, (DocumentTypeEnum)r.Int("idCardType"))), "image/png") : Server.Fail(404, "Card type not found.");
        return new IdCardDetail
        {
            MemberId = m.MemberId,
            MemberName = $"{m.FirstName} {m.LastName}",
            Images = new(types.Select((t, i) => new IdCardImage
            {
                Id = new Guid(m.MemberId, 0, 0, BitConverter.GetBytes((long)t)),
                ImageBytes = Face(i),
                Name = i == 0 ? "Front" : "Back",
                CardType = t
            }))
        };
    }

    // A grey-level PNG of 340x214 pixels with the lines written on it.
    public static byte[] Png(int grey, params string[] lines)
    {
        using var bmp = new SKBitmap(340, 214);
        using var c = new SKCanvas(bmp);
        c.Clear(new SKColor((byte)grey, (byte)grey, (byte)grey));
        using var font = new SKFont(SKTypeface.Default, 20);
        using var ink = new SKPaint { Color = SKColors.Black, IsAntialias = true };
        for (int i = 0; i < lines.Length; i++) c.DrawText(lines[i] ?? "", 20, 40 + i * 40, SKTextAlign.Left, font, ink);
        return bmp.Encode(SKEncodedImageFormat.Png, 100).ToArray();
    }
}
