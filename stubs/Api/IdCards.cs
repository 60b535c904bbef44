// Stands in for the insurer's server: ID cards (front and back per member; the images are blank
// placeholder PNGs of card size, white front and grey back).
using System.IO.Compression;
using Renlevel.Mobile.Model.Enums;
using Renlevel.Mobile.Model.Model;

namespace Api.Stubs;

public static class IdCards
{
    public static object Card(HttpRequest r, Data d, bool rx)
    {
        var p = d.Policy(r.Int("policyId"));
        var m = p?.Members.FirstOrDefault(x => x.MemberId != 0 && (r.Int("memberId") == 0 || x.MemberId == r.Int("memberId")));
        if (m == null) return Server.Fail(404, "Member not found.");
        var types = rx ? new[] { DocumentTypeEnum.FrontRxIDCard, DocumentTypeEnum.BackRxIDCard } : new[] { DocumentTypeEnum.FrontIdCard, DocumentTypeEnum.BackIdCard };
        if (r.Q("idCardType") != null)
            return types.Contains((DocumentTypeEnum)r.Int("idCardType"))
                ? Results.File(Png(r.Int("idCardType") % 2 == 0 ? 255 : 220), "image/png") : Server.Fail(404, "Card type not found.");
        return new IdCardDetail
        {
            MemberId = m.MemberId,
            MemberName = $"{m.FirstName} {m.LastName}",
            Images = new(types.Select((t, i) => new IdCardImage
            {
                Id = new Guid(m.MemberId, 0, 0, BitConverter.GetBytes((long)t)),
                ImageBytes = Png(i == 0 ? 255 : 220),
                Name = i == 0 ? "Front" : "Back",
                CardType = t
            }))
        };
    }

    // A plain grey-level PNG of 340x214 pixels.
    public static byte[] Png(int grey)
    {
        int w = 340, h = 214;
        var raw = new byte[(w + 1) * h];
        for (int y = 0; y < h; y++) Array.Fill(raw, (byte)grey, y * (w + 1) + 1, w);
        var z = new MemoryStream();
        using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw);
        var o = new MemoryStream();
        o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        Chunk(o, "IHDR", [.. Be(w), .. Be(h), 8, 0, 0, 0, 0]);
        Chunk(o, "IDAT", z.ToArray());
        Chunk(o, "IEND", []);
        return o.ToArray();
    }

    static byte[] Be(int v) => [(byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v];

    static void Chunk(Stream s, string type, byte[] data)
    {
        byte[] td = [.. System.Text.Encoding.ASCII.GetBytes(type), .. data];
        uint c = 0xFFFFFFFF;
        foreach (var b in td)
        {
            c ^= b;
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
        }
        s.Write(Be(data.Length));
        s.Write(td);
        s.Write(Be((int)~c));
    }
}
