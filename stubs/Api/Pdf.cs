// Stands in for the insurer's server: the PDF files it serves (policy documents, claim EOBs, and the
// preview of images merged by MergeFile, one JPEG per page).
using System.Text;

namespace Api.Stubs;

public static class Pdf
{
    public static IResult Document(Data d, int id)
    {
        var doc = d.Policies.SelectMany(p => p.Documents.Select(x => (p, x))).FirstOrDefault(t => t.x.DocumentId == id);
        return doc.x == null ? Server.Fail(404, "Document not found.")
            : File(new[] { doc.x.DocumentType, $"Policy {doc.p.Detail.PolicyNumber}", $"Issued {doc.x.CreatedDate:MM/dd/yyyy}", $"Document {id}" });
    }

    public static IResult File(string[] lines, List<byte[]> images = null)
    {
        var pages = images?.Count > 0 ? images.Select((img, i) => (new[] { $"{lines[0]} - page {i + 1} of {images.Count}" }, img)).ToList()
            : new List<(string[], byte[])> { (lines, null) };
        return Results.File(Build(pages), "application/pdf");
    }

    static byte[] Build(List<(string[] Lines, byte[] Image)> pages)
    {
        var ms = new MemoryStream();
        var offsets = new List<long>();
        void W(string s) => ms.Write(Encoding.Latin1.GetBytes(s));
        void Obj(string dict, byte[] stream = null)
        {
            offsets.Add(ms.Position);
            W($"{offsets.Count} 0 obj\n{dict}\n");
            if (stream != null) { W("stream\n"); ms.Write(stream); W("\nendstream\n"); }
            W("endobj\n");
        }
        W("%PDF-1.4\n");
        Obj("<< /Type /Catalog /Pages 2 0 R >>");
        Obj($"<< /Type /Pages /Kids [{string.Join(" ", pages.Select((_, i) => $"{4 + 3 * i} 0 R"))}] /Count {pages.Count} >>");
        Obj("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>");
        for (int i = 0; i < pages.Count; i++)
        {
            var (lines, img) = pages[i];
            var text = "BT /F1 12 Tf 50 800 Td 16 TL " + string.Join(" ", lines.Select(l => $"({l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")}) Tj T*")) + " ET";
            var jpeg = Jpeg(img);
            if (img != null && jpeg == null) text = text.Replace(" ET", " (Not a JPEG image.) Tj ET");
            if (jpeg != null)
            {
                var scale = Math.Min(495.0 / jpeg.Value.W, 680.0 / jpeg.Value.H);
                text += FormattableString.Invariant($" q {jpeg.Value.W * scale:0.##} 0 0 {jpeg.Value.H * scale:0.##} 50 {760 - jpeg.Value.H * scale:0.##} cm /Im0 Do Q");
            }
            var content = Encoding.Latin1.GetBytes(text);
            Obj($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >>{(jpeg != null ? $" /XObject << /Im0 {6 + 3 * i} 0 R >>" : "")} >> /Contents {5 + 3 * i} 0 R >>");
            Obj($"<< /Length {content.Length} >>", content);
            if (jpeg != null)
                Obj($"<< /Type /XObject /Subtype /Image /Width {jpeg.Value.W} /Height {jpeg.Value.H} /ColorSpace /{jpeg.Value.Space} /BitsPerComponent 8 /Filter /DCTDecode /Length {img.Length} >>", img);
            else Obj("<< >>");
        }
        var xref = ms.Position;
        W($"xref\n0 {offsets.Count + 1}\n0000000000 65535 f \n");
        foreach (var o in offsets) W($"{o:D10} 00000 n \n");
        W($"trailer\n<< /Size {offsets.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return ms.ToArray();
    }

    // Size and colour space from a JPEG's start-of-frame marker; null when the bytes are no JPEG.
    static (int W, int H, string Space)? Jpeg(byte[] b)
    {
        if (b == null || b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return null;
        for (int i = 2; i + 9 < b.Length;)
        {
            if (b[i] != 0xFF) return null;
            var m = b[i + 1];
            if (m is >= 0xC0 and <= 0xCF and not 0xC4 and not 0xC8 and not 0xCC)
                return (b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6], b[i + 9] switch { 1 => "DeviceGray", 4 => "DeviceCMYK", _ => "DeviceRGB" });
            i += 2 + (b[i + 2] << 8 | b[i + 3]);
        }
        return null;
    }
}
