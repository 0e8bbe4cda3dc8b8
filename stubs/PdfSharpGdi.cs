// Stand-in for the members of PDFsharp's GDI+ build (1.50) that printer.cs calls and that the
// served PDFsharp 6.2.4 core build lacks. Everything here hands on to PDFsharp 6.2.4, which does
// the real PDF work; only XGraphics.FromGraphics is a plain stand-in (see there).
global using XFontStyle = PdfSharp.Drawing.XFontStyleEx;

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Fonts;

namespace Uvijek
{
    public static class PdfSharpGdi
    {
        private static XBrush xBrush(Brush brush)
        {
            return new XSolidBrush(XColor.FromArgb(((SolidBrush)brush).Color.ToArgb()));
        }

        extension(XGraphics gfx)
        {
            public void DrawString(string tekst, XFont font, Brush brush, XRect rect, XStringFormat format)
            {
                gfx.DrawString(tekst, font, xBrush(brush), rect, format);
            }

            public void DrawString(string tekst, XFont font, Brush brush, double x, double y, XStringFormat format)
            {
                gfx.DrawString(tekst, font, xBrush(brush), x, y, format);
            }

            public void DrawLine(Pen pen, double x1, double y1, double x2, double y2)
            {
                gfx.DrawLine(new XPen(XColor.FromArgb(pen.Color.ToArgb()), pen.Width), x1, y1, x2, y2);
            }

            public void DrawImage(Image slika, double x, double y, double sirina, double visina)
            {
                MemoryStream png = new MemoryStream();
                slika.Save(png, ImageFormat.Png);
                png.Position = 0;
                gfx.DrawImage(XImage.FromStream(png), x, y, sirina, visina);
            }
        }

        // The core build cannot draw on a System.Drawing.Graphics and that renderer is not rebuilt:
        // this is a plain stand-in, a measuring XGraphics of the page's size, so the printer path
        // runs and its pages reach the printer, blank.
        extension(XGraphics)
        {
            public static XGraphics FromGraphics(Graphics graphics, XSize size)
            {
                RectangleF stranica = graphics.VisibleClipBounds;
                return XGraphics.CreateMeasureContext(new XSize(stranica.Width, stranica.Height), XGraphicsUnit.Point, XPageDirection.Downwards);
            }
        }

        extension(XTextFormatter formatter)
        {
            public void DrawString(string tekst, XFont font, Brush brush, XRect rect, XStringFormat format)
            {
                formatter.DrawString(tekst, font, xBrush(brush), rect, format);
            }
        }

        extension(XFont font)
        {
            public string Name => font.FontFamily.Name;
        }
    }
}

namespace PdfSharp.Internal
{
    public static class NativeMethods
    {
        private static string fontDirectory;

        /// <summary>
        /// When set, PDFsharp reads its fonts from the .ttf files under this folder.
        /// </summary>
        public static string FontDirectory
        {
            get { return fontDirectory; }
            set
            {
                fontDirectory = value;
                if (GlobalFontSettings.FontResolver == null)
                    GlobalFontSettings.FontResolver = new FontoviIzMape();
            }
        }

        // A family is found by its file name (spaces aside), bold in its "-Bold" file; a family
        // that is not there falls back to the first sans font of the folder.
        private class FontoviIzMape : IFontResolver
        {
            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            {
                string[] datoteke = Directory.GetFiles(fontDirectory, "*.ttf", SearchOption.AllDirectories).OrderBy(d => Path.GetFileName(d), StringComparer.Ordinal).ToArray();
                string obitelj = familyName.Replace(" ", "");
                string regular = datoteke.FirstOrDefault(d => Path.GetFileNameWithoutExtension(d).Equals(obitelj, StringComparison.OrdinalIgnoreCase))
                    ?? datoteke.First(d => Path.GetFileNameWithoutExtension(d).IndexOf("sans", StringComparison.OrdinalIgnoreCase) >= 0);
                string bold = isBold ? datoteke.FirstOrDefault(d => Path.GetFileNameWithoutExtension(d).Equals(Path.GetFileNameWithoutExtension(regular) + "-Bold", StringComparison.OrdinalIgnoreCase)) : null;
                return new FontResolverInfo(bold ?? regular, isBold && bold == null, isItalic);
            }

            public byte[] GetFont(string faceName)
            {
                return File.ReadAllBytes(faceName);
            }
        }
    }
}
