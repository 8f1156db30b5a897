/*
 * iText page event handler that draws onto the page content at the start of every page: a fixed
 * header, a bordered form frame with dividing lines, a checkbox and a footnote. The flag passed to
 * the constructor decides whether the checkbox is crossed, so every page of one document shows it
 * either marked or empty.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace WeldeTia.PDF
{
    public class PresunPdfEvents : PdfPageEventHelper
    {
        private bool rusenie;

        public PresunPdfEvents(bool rusenie)
        {
            this.rusenie = rusenie;
        }

        public override void OnStartPage(PdfWriter writer, Document document)
        {
            base.OnStartPage(writer, document);

            // The header text sits on the top margin line, with the code on the left, the title in
            // the centre and the current page number on the right.
            writer.DirectContent.BeginText();
            writer.DirectContent.SetFontAndSize(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1250, false), 16);
            writer.DirectContent.ShowTextAligned(Element.ALIGN_LEFT, "CEHZ", document.GetLeft(0), document.GetTop(0), 0);
            writer.DirectContent.ShowTextAligned(Element.ALIGN_CENTER, "Doklad o premiestnení hydiny a bežcov", document.GetRight(0) / 2, document.GetTop(0), 0);
            writer.DirectContent.ShowTextAligned(Element.ALIGN_RIGHT, "List č.: " + writer.CurrentPageNumber, document.GetRight(0), document.GetTop(0), 0);
            writer.DirectContent.EndText();

            // Top edge of the frame, 30 points below the page top; on an 842-point-tall page it is
            // 812.
            var pageHeightPoints = (int)document.PageSize.Height - 30;

            writer.DirectContent.SetLineWidth(2);
            writer.DirectContent.MoveTo(20, pageHeightPoints);
            writer.DirectContent.LineTo(document.PageSize.Width - 20, pageHeightPoints);
            writer.DirectContent.LineTo(document.PageSize.Width - 20, 555);
            writer.DirectContent.LineTo(20, 555);
            writer.DirectContent.LineTo(20, pageHeightPoints);
            writer.DirectContent.Stroke();

            writer.DirectContent.MoveTo(20, 687.5f);
            writer.DirectContent.LineTo(390, 687.5f);
            writer.DirectContent.MoveTo(390, pageHeightPoints);
            writer.DirectContent.LineTo(390, 555);
            writer.DirectContent.Stroke();
            writer.DirectContent.MoveTo(390, 621.25f);
            writer.DirectContent.LineTo(document.PageSize.Width - 20, 621.25f);
            // A 20-point square with corners at (472.5, 560) and (492.5, 580); the cross below
            // reuses these corners.
            writer.DirectContent.Rectangle(472.5f, 560, 20, 20);
            writer.DirectContent.Stroke();

            if (rusenie)
            {
                writer.DirectContent.MoveTo(472.5f, 560);
                writer.DirectContent.LineTo(492.5f, 580);
                writer.DirectContent.MoveTo(472.5f, 580);
                writer.DirectContent.LineTo(492.5f, 560);
                writer.DirectContent.Stroke();
            }

            var bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1250, false);
            writer.DirectContent.BeginText();
            writer.DirectContent.SetFontAndSize(bf, 10);
            // Drawn at x 20, y 10, near the bottom edge of the page.
            writer.DirectContent.ShowTextAligned(Element.ALIGN_LEFT, "* Podľa číselníka druhov a kategórií hydiny a bežcov pre potreby centrálnej evidencie hydiny a bežcov", 20, 10, 0);
            writer.DirectContent.EndText();
        }
    }
}
