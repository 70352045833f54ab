// Stand-in for the PdfFileWriter library, which no package registry serves: writes a plain PDF 1.4 file.
// This file: page contents and tiling patterns as PDF content-stream operators, and text boxes broken into lines.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace PdfFileWriter
{
    public enum PaintOp { Fill, Stroke, CloseFillStroke }
    public enum TextJustify { Center }
    public enum TextBoxJustify { Center }

    public class PdfContents
    {
        readonly PdfDocument doc;
        readonly StringBuilder ops = new StringBuilder();
        PaintOp paintOp = PaintOp.Stroke; // paints the path built by MoveTo/DrawBezier
        bool pathOpen;

        public PdfContents(PdfPage page) : this(page.Doc) { page.Contents.Add(this); }
        internal PdfContents(PdfDocument document) { doc = document; }

        string N(double v) => PdfDocument.N(v * doc.Scale);
        string P(double x, double y) => N(x) + " " + N(y);
        static string Op(PaintOp p) => p == PaintOp.Fill ? "f" : p == PaintOp.Stroke ? "S" : "b";
        static string Rgb(Color c) => $"{PdfDocument.N(c.R / 255.0)} {PdfDocument.N(c.G / 255.0)} {PdfDocument.N(c.B / 255.0)}";
        void EndPath() { if (pathOpen) ops.Append(Op(paintOp)).Append('\n'); pathOpen = false; }
        void Emit(string s) { EndPath(); ops.Append(s).Append('\n'); }
        void Path(string s) { ops.Append(s).Append('\n'); pathOpen = true; }
        internal string Data() { EndPath(); return ops.ToString(); }

        public void Translate(double x, double y) => Emit($"1 0 0 1 {P(x, y)} cm");
        public void SaveGraphicsState() => Emit("q");
        public void RestoreGraphicsState() => Emit("Q");
        public void SetColorStroking(Color c) => Emit(Rgb(c) + " RG");
        public void SetColorNonStroking(Color c) => Emit(Rgb(c) + " rg");
        public void SetLineWidth(double w) => Emit(N(w) + " w");
        public void SetPaintOp(PaintOp p) { EndPath(); paintOp = p; }
        public void MoveTo(double x, double y) => Path(P(x, y) + " m");
        public void DrawBezier(double x1, double y1, double x2, double y2, double x3, double y3) => Path($"{P(x1, y1)} {P(x2, y2)} {P(x3, y3)} c");
        public void DrawLine(LineD l, double width) => Emit($"q {N(width)} w {P(l.X1, l.Y1)} m {P(l.X2, l.Y2)} l S Q");
        public void DrawRectangle(double x, double y, double w, double h, PaintOp p) => Emit($"{P(x, y)} {P(w, h)} re {Op(p)}");

        public void DrawOval(double x, double y, double w, double h, PaintOp p)
        {
            double rx = w / 2, ry = h / 2, k = 0.5523; // four Bezier quarter arcs
            string Q(double u, double v) => P(x + rx + rx * u, y + ry + ry * v);
            var s = new StringBuilder(Q(1, 0) + " m");
            for (int q = 0; q < 4; q++)
            {
                double a = q * Math.PI / 2, b = a + Math.PI / 2, ca = Math.Cos(a), sa = Math.Sin(a), cb = Math.Cos(b), sb = Math.Sin(b);
                s.Append($" {Q(ca - k * sa, sa + k * ca)} {Q(cb + k * sb, sb - k * cb)} {Q(cb, sb)} c");
            }
            Emit(s + " h " + Op(p));
        }

        public void DrawRegularPolygon(double cx, double cy, double radius, double startAngle, int sides, PaintOp p)
        {
            var s = new StringBuilder();
            for (int i = 0; i < sides; i++)
            {
                double a = startAngle + 2 * Math.PI * i / sides;
                s.Append(P(cx + radius * Math.Cos(a), cy + radius * Math.Sin(a))).Append(i == 0 ? " m " : " l ");
            }
            Emit(s + "h " + Op(p));
        }

        string Text(PdfFont f, double size, double x, double y, string t) => $"BT /{f.Res} {PdfDocument.N(size)} Tf {P(x, y)} Td {PdfDocument.Str(t)} Tj ET";

        // Center (the only justification) puts the middle of the text at x; y is the baseline.
        public void DrawText(PdfFont font, double size, double x, double y, TextJustify justify, string text) =>
            Emit(Text(font, size, x - font.TextWidth(size, text) / 2, y, text));

        // Writes the box's lines from lineStart downward, the first line's top at y, each line centred in the
        // box width from x. Stops before a line that would go below yBottom and returns its index (else the
        // line count); y ends below the last line written.
        public int DrawText(double x, ref double y, double yBottom, int lineStart, double lineExtraSpace, double paragraphExtraSpace,
            TextBoxJustify justify, TextBox box, object link)
        {
            var lines = box.Lines();
            for (int i = lineStart; i < lines.Count; i++)
            {
                var (chars, first, last) = lines[i];
                double h = chars.Max(c => c.f.LineSpacing(c.s)), top = chars.Max(c => c.f.Ascent(c.s)), indent = first ? box.Indent : 0;
                if (y - h < yBottom) return i;
                chars.RemoveAll(c => c.c == '\n');
                double cx = x + indent + (box.Width - indent - TextBox.LineWidth(chars)) / 2;
                for (int j = 0, k; j < chars.Count; j = k)
                {
                    for (k = j; k < chars.Count && chars[k].f == chars[j].f && chars[k].s == chars[j].s; k++) { }
                    string run = new string(chars.Skip(j).Take(k - j).Select(c => c.c).ToArray());
                    Emit(Text(chars[j].f, chars[j].s, cx, y - top, run));
                    cx += chars[j].f.TextWidth(chars[j].s, run);
                }
                y -= h + lineExtraSpace + (last ? paragraphExtraSpace : 0);
            }
            return lines.Count;
        }
    }

    public class TextBox
    {
        internal readonly double Width, Indent, BreakFactor;
        readonly List<(PdfFont f, double s, string t)> segments = new List<(PdfFont f, double s, string t)>();

        // A line too long for the width ends at its last space, if that space lies past lineBreakFactor of
        // the width; otherwise the word is cut where the width runs out.
        public TextBox(double width, double firstLineIndent, double lineBreakFactor)
        {
            Width = width; Indent = firstLineIndent; BreakFactor = lineBreakFactor;
        }

        public void AddText(PdfFont font, double size, string text) => segments.Add((font, size, text));

        internal static double LineWidth(IEnumerable<(PdfFont f, double s, char c)> chars) =>
            chars.Sum(c => c.c == '\n' ? 0 : c.f.TextWidth(c.s, c.c.ToString()));

        // Lines as characters with their font and size (a paragraph's last line keeps its '\n'), and whether
        // each line starts and ends a paragraph.
        internal List<(List<(PdfFont f, double s, char c)> chars, bool first, bool last)> Lines()
        {
            var all = segments.SelectMany(g => g.t.Replace("\r\n", "\n").Select(c => (g.f, g.s, c))).ToList();
            var lines = new List<(List<(PdfFont f, double s, char c)>, bool, bool)>();
            bool first = true;
            for (int i = 0, next; i < all.Count; i = next)
            {
                double avail = Width - (first ? Indent : 0), w = 0;
                int j = i, space = -1;
                for (; j < all.Count && all[j].c != '\n'; j++)
                {
                    if (all[j].c == ' ' && j > i && w >= BreakFactor * avail) space = j;
                    if ((w += LineWidth(all.Skip(j).Take(1))) > avail && j > i) break;
                }
                bool nl = j < all.Count && all[j].c == '\n', cut = j < all.Count && !nl && space > 0;
                next = cut ? space + 1 : nl ? j + 1 : j;
                lines.Add((all.GetRange(i, (cut ? space : next) - i), first, nl || next == all.Count));
                first = nl;
            }
            return lines;
        }
    }

    public class PdfTilingPattern : PdfContents
    {
        internal readonly string Res;
        internal double W, H;
        public PdfTilingPattern(PdfDocument document) : base(document) { Res = "P" + (document.Patterns.Count + 1); document.Patterns.Add(this); }
        public void SetTileBox(double width, double height) { W = width; H = height; }
    }
}
