// Stand-in for the PdfFileWriter library, which no package registry serves: writes a plain PDF 1.4 file
// (uncompressed content streams, standard Type 1 fonts Helvetica/Times/Courier, no embedding).
// This file: document, info dictionary, page and font.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace PdfFileWriter
{
    public enum PaperType { A4 }
    public enum UnitOfMeasure { Inch }

    public class LineD
    {
        public double X1, Y1, X2, Y2;
        public LineD(double x1, double y1, double x2, double y2) { X1 = x1; Y1 = y1; X2 = x2; Y2 = y2; }
    }

    public class PdfDocument
    {
        internal readonly double Scale = 72; // points per user unit (inch, the only unit)
        internal readonly List<PdfFont> Fonts = new List<PdfFont>();
        internal readonly List<PdfPage> Pages = new List<PdfPage>();
        internal readonly List<PdfTilingPattern> Patterns = new List<PdfTilingPattern>();
        internal readonly Dictionary<string, string> Info = new Dictionary<string, string>();
        readonly string fileName;

        // Each page gives its own paper size, so the document keeps only the unit and the file name.
        public PdfDocument(PaperType paper, bool landscape, UnitOfMeasure unit, string fileName) { this.fileName = fileName; }

        internal static string N(double v) => v.ToString("0.###", CultureInfo.InvariantCulture);

        // PDF literal string; characters beyond Latin-1 become '?'
        internal static string Str(string s) =>
            "(" + string.Concat(s.Select(c => c > 255 ? "?" : c == '(' || c == ')' || c == '\\' ? "\\" + c : c == '\r' ? "\\r" : c == '\n' ? "\\n" : c.ToString())) + ")";

        // Objects: 1 catalog, 2 page tree, 3 info, 4 font dictionary, then fonts, patterns, pages with their contents.
        public void CreateFile()
        {
            var o = new List<string> { null, null, null, null };
            int Add(string s) { o.Add(s); return o.Count; }
            string Stream(string dict, string data) => $"<< {dict}/Length {data.Length} >>\nstream\n{data}\nendstream";
            foreach (var f in Fonts) f.Obj = Add($"<< /Type /Font /Subtype /Type1 /BaseFont /{f.BaseFont} /Encoding /WinAnsiEncoding >>");
            o[3] = "<< " + string.Concat(Fonts.Select(f => $"/{f.Res} {f.Obj} 0 R ")) + ">>";
            string pats = string.Concat(Patterns.Select(p => $"/{p.Res} " + Add(Stream("/Type /Pattern /PatternType 1 /PaintType 1 /TilingType 1 " +
                $"/BBox [0 0 {N(p.W * Scale)} {N(p.H * Scale)}] /XStep {N(p.W * Scale)} /YStep {N(p.H * Scale)} /Resources << /Font 4 0 R >> ", p.Data())) + " 0 R "));
            var kids = new StringBuilder();
            foreach (var pg in Pages)
            {
                int n = Add(null);
                string cs = string.Concat(pg.Contents.Select(c => Add(Stream("", c.Data())) + " 0 R "));
                o[n - 1] = $"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {N(pg.Width)} {N(pg.Height)}] " +
                    $"/Resources << /Font 4 0 R /Pattern << {pats}>> >> /Contents [{cs}] >>";
                kids.Append(n).Append(" 0 R ");
            }
            o[0] = "<< /Type /Catalog /Pages 2 0 R >>";
            o[1] = $"<< /Type /Pages /Kids [{kids}] /Count {Pages.Count} >>";
            o[2] = "<< " + string.Concat(Info.Select(i => $"/{i.Key} {Str(i.Value)} ")) + ">>";
            var sb = new StringBuilder("%PDF-1.4\n%\u00e2\u00e3\u00cf\u00d3\n");
            var offsets = new List<int>();
            for (int i = 0; i < o.Count; i++) { offsets.Add(sb.Length); sb.Append($"{i + 1} 0 obj\n{o[i]}\nendobj\n"); }
            int xref = sb.Length;
            sb.Append($"xref\n0 {o.Count + 1}\n0000000000 65535 f \n");
            foreach (int off in offsets) sb.Append(off.ToString("D10")).Append(" 00000 n \n");
            sb.Append($"trailer\n<< /Size {o.Count + 1} /Root 1 0 R /Info 3 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            File.WriteAllBytes(fileName, Encoding.GetEncoding(28591).GetBytes(sb.ToString()));
        }
    }

    public class PdfInfo
    {
        readonly PdfDocument doc;
        public PdfInfo(PdfDocument document) { doc = document; }
        public void Title(string s) => doc.Info["Title"] = s;
        public void Author(string s) => doc.Info["Author"] = s;
        public void Keywords(string s) => doc.Info["Keywords"] = s;
        public void Subject(string s) => doc.Info["Subject"] = s;
    }

    public class PdfPage
    {
        internal readonly PdfDocument Doc;
        internal readonly double Width, Height; // points; A4 (the only paper type) is 210 x 297 mm
        internal readonly List<PdfContents> Contents = new List<PdfContents>();
        public PdfPage(PdfDocument document, PaperType paper, bool landscape)
        {
            Doc = document;
            Width = landscape ? 841.89 : 595.276;
            Height = landscape ? 595.276 : 841.89;
            Doc.Pages.Add(this);
        }
    }

    public class PdfFont
    {
        internal readonly string BaseFont, Res;
        internal int Obj;
        readonly PdfDocument doc;
        readonly Font sys; // the asked family at 1000 pixels per em, so measured widths are in 1/1000 em
        readonly double ascent, lineSpacing;
        readonly Dictionary<char, double> widths = new Dictionary<char, double>();
        static readonly Graphics g = Graphics.FromImage(new Bitmap(1, 1));
        static readonly StringFormat fmt = new StringFormat(StringFormat.GenericTypographic) { FormatFlags = StringFormatFlags.MeasureTrailingSpaces };

        // A standard Type 1 font is picked from the family and style; such fonts are never embedded.
        public PdfFont(PdfDocument document, string family, FontStyle style, bool embed)
        {
            doc = document;
            // The embed argument is ignored and a standard Type 1 font is named in place of the
            // asked family, whereas the library embeds the asked TrueType font when embed is true.
            bool b = style.HasFlag(FontStyle.Bold), i = style.HasFlag(FontStyle.Italic);
            string f = family.ToLowerInvariant();
            BaseFont = f.Contains("times") ? "Times-" + (b ? (i ? "BoldItalic" : "Bold") : (i ? "Italic" : "Roman"))
                : (f.Contains("courier") ? "Courier" : "Helvetica") + (b || i ? "-" + (b ? "Bold" : "") + (i ? "Oblique" : "") : "");
            Res = "F" + (doc.Fonts.Count + 1);
            doc.Fonts.Add(this);
            // Widths and line spacing are measured from the asked system font, not from the
            // standard font the file names, so laid-out text may not match the glyph widths a
            // viewer draws.
            sys = new Font(family, 1000, style & (FontStyle.Bold | FontStyle.Italic), GraphicsUnit.Pixel);
            var ff = sys.FontFamily;
            double em = ff.GetEmHeight(sys.Style) / 1000.0;
            ascent = ff.GetCellAscent(sys.Style) / em;
            lineSpacing = ff.GetLineSpacing(sys.Style) / em;
        }

        double CharWidth(char c)
        {
            if (c > 255) c = '?';
            if (!widths.TryGetValue(c, out double w)) widths[c] = w = g.MeasureString(c.ToString(), sys, PointF.Empty, fmt).Width;
            return w;
        }

        double User(double em, double size) => em * size / 1000 / doc.Scale;
        public double TextWidth(double size, string text) => User(text.Sum(CharWidth), size);
        public double LineSpacing(double size) => User(lineSpacing, size);
        public double DescentPlusLeading(double size) => User(lineSpacing - ascent, size);
        internal double Ascent(double size) => User(ascent, size);
    }
}
