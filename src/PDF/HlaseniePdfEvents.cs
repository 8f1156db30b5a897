/*
 * Draws a fixed header and footer onto every page of a landscape report through iText page events.
 * The direct content layer is captured once when the document opens. Each page start then writes
 * the title text, the farm name and three one-row tables (registration number, report month and
 * year, page number) at absolute coordinates. Each page end writes a signature and date table and
 * a footnote. The farm and view model given to the constructor supply the variable text, and the
 * page number comes from the writer.
 */
using System;
using iTextSharp.text;
using iTextSharp.text.pdf;
using WeldeTia.db;
using WeldeTia.ViewModels;

namespace WeldeTia.PDF
{
    /// <summary>
    /// Must be attached to the PdfWriter as its page event so that iText calls these overrides; all
    /// drawing goes through the writer's direct content, not through the Document.
    /// </summary>
    public class HlaseniePdfEvents : PdfPageEventHelper
    {
        /// <summary>
        /// Set in OnOpenDocument; both page handlers draw through it, so it must be assigned before
        /// the first page starts.
        /// </summary>
        private PdfContentByte cb;
        private Farma farma;
		private HlasenieViewModel viewModel;

        public HlaseniePdfEvents(Farma farma, HlasenieViewModel viewModel)
        {
            this.farma = farma;
			this.viewModel = viewModel;
        }

        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            base.OnOpenDocument(writer, document);
            cb = writer.DirectContent;
        }

        public override void OnStartPage(PdfWriter writer, Document document)
        {
            base.OnStartPage(writer, document);


            #region Zahlavie
            // Code page 1250 lets the Slovak diacritics in the labels encode; both fonts are
            // created again on every page start.
            var baseFont = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1250, BaseFont.NOT_EMBEDDED);
            var baseFontBold = BaseFont.CreateFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1250, BaseFont.NOT_EMBEDDED);

            cb.BeginText();
            cb.SetFontAndSize(baseFontBold, 16);
            // Coordinates are in points from the bottom-left corner, so y 570 lies near the top of
            // the 595-point-high landscape A4 page.
            cb.ShowTextAligned(PdfContentByte.ALIGN_LEFT, "CEHZ", 20, 570, 0);

            // x 421 is the horizontal centre of an 842-point-wide rotated A4 page, which is
            // PdfFile's default size, so the title and the farm name are centred.
            cb.ShowTextAligned(PdfContentByte.ALIGN_CENTER, farma.Nazov, 421, 530, 0);

            // Hatchery farms get a different title here, and different address and registration
            // labels below; IsLiahen is called again for each choice.
            if (farma.IsLiahen())
                cb.ShowTextAligned(PdfContentByte.ALIGN_CENTER, "Hlásenie o mesačnom naskladnení vajec a liahnutí jednodňovej hydiny a bežcov", 421, 570, 0);
            else
				cb.ShowTextAligned(PdfContentByte.ALIGN_CENTER, "Hlásenie zmien v počte hydiny a bežcov", 421, 570, 0);
            cb.SetFontAndSize(baseFont, 12);
            cb.ShowTextAligned(PdfContentByte.ALIGN_LEFT, farma.IsLiahen() ? "Názov a adresa liahne:" : "Názov a adresa chovu:", 20, 530, 0);
            cb.EndText();


			// A 141-point label followed by six 21-point digit boxes, 141 + 6 × 21 = 267, which
			// matches TotalWidth.
			PdfPTable cisloTable = new PdfPTable(7);
			cisloTable.TotalWidth = 267f;
			float[] widthsCislo = new float[] { 141f, 21, 21, 21, 21, 21, 21 };
			cisloTable.SetWidths(widthsCislo);


			//Label
			PdfPCell cisloCell = new PdfPCell()
			{
				Phrase = new Phrase(string.Format("Registračné číslo {0}:", farma.IsLiahen() ? "liahne" : "chovu"), new Font(baseFont)),
				HorizontalAlignment = PdfPCell.ALIGN_CENTER,
				VerticalAlignment = PdfPCell.ALIGN_MIDDLE,
				BorderWidth = 2f,
				BackgroundColor = BaseColor.Orange,
				PaddingTop = 5f,
				PaddingBottom = 5f
			};
			cisloTable.AddCell(cisloCell);

			// Needs Cislo to have at least six indexable elements; each one goes into its own box.
			for (int i = 0; i < 6; i++)
			{
				PdfPCell numberCell = new PdfPCell()
				{
					Phrase = new Phrase(farma.Cislo[i].ToString()),
					HorizontalAlignment = PdfPCell.ALIGN_CENTER,
					VerticalAlignment = PdfPCell.ALIGN_MIDDLE,
					BorderWidth = 2f
				};
				cisloTable.AddCell(numberCell);
			}


			// Writes only row 0, the single row these seven cells fill, with its top-left corner
			// at (20, 500), so the table spans x 20 to 287.
			cisloTable.WriteSelectedRows(0, 1, 20, 500, cb);


			// Two label-plus-two-digit groups, 2 × 118.75 + 4 × 21 = 321.5 points; placed at x
			// 327, the table ends at 648.5.
			PdfPTable dateTable = new PdfPTable(6);
			dateTable.TotalWidth = 321.5f;
			float[] widthsDate = new float[] { 118.75f, 21, 21, 118.75f, 21, 21 };
			dateTable.SetWidths(widthsDate);

			// Month 3 becomes "03", which fills the two boxes with "0" and "3".
			string mesiac = viewModel.Month.ToString().PadLeft(2, '0');

			//Label
			PdfPCell hlasenieMes = new PdfPCell()
			{
				Phrase = new Phrase("Hlásenie za mesiac:"),
				HorizontalAlignment = PdfPCell.ALIGN_CENTER,
				VerticalAlignment = PdfPCell.ALIGN_MIDDLE,
				BorderWidth = 2f,
				BackgroundColor = BaseColor.Orange,
				PaddingTop = 5f,
				PaddingBottom = 5f
			};
			dateTable.AddCell(hlasenieMes);
			PdfPCell hlasenieMes1 = new PdfPCell()
			{
				Phrase = new Phrase(mesiac[0].ToString()),
				HorizontalAlignment = PdfPCell.ALIGN_CENTER,
				VerticalAlignment = PdfPCell.ALIGN_MIDDLE,
				BorderWidth = 2f
			};
			dateTable.AddCell(hlasenieMes1);
			PdfPCell hlasenieMes2 = new PdfPCell()
			{
				Phrase = new Phrase(mesiac[1].ToString()),
				HorizontalAlignment = PdfPCell.ALIGN_CENTER,
				VerticalAlignment = PdfPCell.ALIGN_MIDDLE,
				BorderWidth = 2f
			};
			dateTable.AddCell(hlasenieMes2);

			//Label
			PdfPCell hlasenieRok = new PdfPCell()
			{
				Phrase = new Phrase("Hlásenie za rok:"),
				HorizontalAlignment = PdfPCell.ALIGN_CENTER,
				VerticalAlignment = PdfPCell.ALIGN_MIDDLE,
				BorderWidth = 2f,
				BackgroundColor = BaseColor.Orange
			};
			dateTable.AddCell(hlasenieRok);
			// Takes the third and fourth characters of the year, so 2024 shows "2" and "4"; the
			// year's text needs at least four characters.
			PdfPCell hlasenieRok1 = new PdfPCell()
			{
				Phrase = new Phrase(viewModel.Year.ToString().Substring(2, 1)),
				HorizontalAlignment = PdfPCell.ALIGN_CENTER,
				VerticalAlignment = PdfPCell.ALIGN_MIDDLE,
				BorderWidth = 2f
			};
			dateTable.AddCell(hlasenieRok1);
			PdfPCell hlasenieRok2 = new PdfPCell()
			{
				Phrase = new Phrase(viewModel.Year.ToString().Substring(3, 1)),
				HorizontalAlignment = PdfPCell.ALIGN_CENTER,
				VerticalAlignment = PdfPCell.ALIGN_MIDDLE,
				BorderWidth = 2f
			};
			dateTable.AddCell(hlasenieRok2);

			dateTable.WriteSelectedRows(0, 1, 327, 500, cb);

			// 91.5 + 21 + 21 = 133.5 points; placed at x 688.5, the table ends at 822, 20 points
			// from the right edge of the 842-point page.
			PdfPTable pageTable = new PdfPTable(3);
			pageTable.TotalWidth = 133.5f;
			float[] widthsPage = new float[] { 91.5f, 21, 21, };
			pageTable.SetWidths(widthsPage);

			// Page 7 becomes "07", shown as "0" and "7" in the two boxes.
			string page = writer.CurrentPageNumber.ToString().PadLeft(2, '0');

			//Label
			PdfPCell stranaHlaseniaCell = new PdfPCell()
			{
				Phrase = new Phrase("Strana hlásenia:"),
				HorizontalAlignment = PdfPCell.ALIGN_CENTER,
				VerticalAlignment = PdfPCell.ALIGN_MIDDLE,
				BorderWidth = 2f,
				BackgroundColor = BaseColor.Orange,
				PaddingTop = 5f,
				PaddingBottom = 5f
			};
			pageTable.AddCell(stranaHlaseniaCell);
			PdfPCell stranaHlaseniaCell1 = new PdfPCell()
			{
				Phrase = new Phrase(page[0].ToString()),
				HorizontalAlignment = PdfPCell.ALIGN_CENTER,
				VerticalAlignment = PdfPCell.ALIGN_MIDDLE,
				BorderWidth = 2f
			};
			pageTable.AddCell(stranaHlaseniaCell1);
			PdfPCell stranaHlaseniaCell2 = new PdfPCell()
			{
				Phrase = new Phrase(page[1].ToString()),
				HorizontalAlignment = PdfPCell.ALIGN_CENTER,
				VerticalAlignment = PdfPCell.ALIGN_MIDDLE,
				BorderWidth = 2f
			};
			pageTable.AddCell(stranaHlaseniaCell2);

			pageTable.WriteSelectedRows(0, 1, 688.5f, 500, cb);

            #endregion

        }

        public override void OnEndPage(PdfWriter writer, Document document)
        {
            base.OnEndPage(writer, document);

            #region Pata
            // FontSmall uses code page 1250 for the diacritics in the labels; FontBig is the
            // standard bold Helvetica and is used only for the date, which holds digits and dots.
            Font FontSmall = new iTextSharp.text.Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1250, BaseFont.NOT_EMBEDDED), 8);
            Font FontBig = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 14, iTextSharp.text.Font.BOLD);

            PdfPTable footerTbl = new PdfPTable(3);
            // Three equal 130-point columns; placed at x 432, the 390-point table ends at 822, in
            // line with the header's page table.
            footerTbl.TotalWidth = 390;
            float[] widths = new float[] { 130f, 130f, 130f };
            footerTbl.SetWidths(widths);

            Paragraph datum = new Paragraph("Dátum:", FontSmall);
            datum.Alignment = Element.ALIGN_TOP;
            datum.Leading = 8f;
            // The date is the day the PDF is produced, not the report period held in the view
            // model.
            Paragraph date = new Paragraph(DateTime.Today.ToString("dd.MM.yyyy"), FontBig);
            date.Alignment = Element.ALIGN_MIDDLE;
            PdfPCell datCell = new PdfPCell();
            datCell.AddElement(datum);
            datCell.AddElement(date);


            // Because of this cell's fixed height, the row is at least 50 points tall.
            footerTbl.AddCell(new PdfPCell(new Phrase("Vyhotovil:", FontSmall)) { FixedHeight = 50 });
            footerTbl.AddCell(datCell);
            footerTbl.AddCell(new PdfPCell(new Phrase("Podpis/ddtlačok pečiatky:", FontSmall)));
			
            // The row range 0 to -1 writes every row; y 80 is the table's top edge, so it sits low
            // on the page above the footnote.
            footerTbl.WriteSelectedRows(0, -1, 432, 80, cb);


			BaseFont bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1250, BaseFont.NOT_EMBEDDED);
			cb.BeginText();
			cb.SetFontAndSize(bf, 10);
			// The footnote sits at y 10, inside the 20-point bottom margin that PdfFile sets.
			cb.ShowTextAligned(PdfContentByte.ALIGN_LEFT, "* Podľa číselníka druhov a kategórií hydiny a bežcov pre potreby centrálnej evidencie hydiny a bežcov", 20, 10, 0);
			cb.EndText();
			
            #endregion
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        public override void OnCloseDocument(PdfWriter writer, Document document)
        {
            base.OnCloseDocument(writer, document);
        }

    }

}
