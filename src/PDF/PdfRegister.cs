/*
 * Builds a register PDF for one farm entirely inside the PdfRegister constructor, writing into a
 * file stream at the given path. The constructor checks that all records share one farm, derives
 * the page count at 20 rows per page, and finds the earliest record date. It then draws two cover
 * pages and switches to either the 13-column Liahen layout or the 16-column Chov layout, depending
 * on the farm's IsLiahen result. Both layout methods share rowCounter, which numbers the rows of
 * the current page and is reset only between pages; AddRow, GetRowCells and AddRiadok read or
 * advance it. The order is fixed: open the document, draw the cover pages, add the tables, then
 * close the document and writer before the stream is disposed.
 */
using iTextSharp.text.pdf;
using iTextSharp.text;
using System;
using System.Collections.Generic;
using System.Linq;
using WeldeTia.ViewModels;
using System.IO;
using WeldeTia.db;

namespace WeldeTia.PDF
{
    // PdfPTable(columns) (13 pro liahnu | 16 pro chov)
    public class PdfRegister: PdfFile 
    {
        /// <summary>
        /// Number of table pages, at 20 record rows each; set once in the constructor and used as
        /// the loop bound in SetupLiahen and SetupChov.
        /// </summary>
        private int pageCount;
        /// <summary>
        /// Number that the next table row on the current page will show in its first column; starts
        /// at 1, AddRow increments it, the padding loops stop when it reaches 21, and it is set
        /// back to 1 before each following page.
        /// </summary>
        private int rowCounter;

        /// <summary>
        /// The three table fonts differ only in size: 10 for the row numbers in column 0, 11 for
        /// record values and 7 for header cells; all use Helvetica with the CP1250 encoding so the
        /// accented header texts can be shown.
        /// </summary>
        private Font riadokFont;
        private Font dataFont;
        private Font headerFont;

        /// <summary>
        /// Shared by both layout methods: the single farm of all records and the earliest record
        /// date, both set in the constructor before the cover pages are drawn.
        /// </summary>
        private Farma farma;
        private DateTime startDate;
        /// <summary>
        /// Records in input order; each page shows the slice starting at page index times 20. Their
        /// runtime type has to match the layout, since SetupLiahen casts each one to
        /// RegisterLiahneViewModel and SetupChov to RegisterChovuViewModel.
        /// </summary>
        List<RegisterViewModel> records;

        /// <summary>
        /// Record types must be the same type. All records must be from the same farm (all records must have the same farm ID)
        /// </summary>
        public PdfRegister(string filePath, List<RegisterViewModel> records): base(filePath)
        {
            // Distinct compares the Farma values with their own equality, so two records count as
            // the same farm only when that equality treats their Farma values as equal.
            if (records.Select(x => x.Farma).Distinct().Count() > 1) throw new ArgumentException("Records must be from the same farm");

            this.records = records;
            headerFont = new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1250, false), 7);
            dataFont = new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1250, false), 11);
            riadokFont = new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1250, false), 10);

            // Row numbering on the first table page starts at 1.
            rowCounter = 1;

            // Each table page holds 20 rows; e.g. 45 records give ceil(45 / 20) = 3 pages, exactly
            // 20 give 1, and any count below 21, including none, gives 1.
            pageCount = records.Count > 20 ? (int)Math.Ceiling((double)records.Count / 20) : 1;

            // FileMode.Create replaces any existing file at the path, and other processes may only
            // read it while it is being written.
            using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                // The writer must be bound to doc and the stream before doc.Open, and everything
                // drawn through pdfWriter.DirectContent below lands on whichever page doc is
                // currently on.
                PdfWriter pdfWriter = PdfWriter.GetInstance(doc, stream);

                doc.Open();

                // This runs inside the using block, so with an empty records list the file has
                // already been created when Single throws InvalidOperationException; Min on the
                // next line would throw for the same input.
                farma = records.Select(x => x.Farma).Distinct().Single();
                // The earliest date is used for the month and year on cover page 2 and in the
                // boxes of every table page, whatever dates the later records have.
                startDate = records.Min(x => x.Datum);

                // The cover pages end with doc.NewPage, so the table pages start on page 3, which
                // is why both layouts print CurrentPageNumber - 2 as the page number.
                SetupFirstPages(farma, startDate, pdfWriter);

                // The farm, not the record types, picks the layout; records of the other subtype
                // fail the cast inside the chosen method with InvalidCastException.
                if (farma.IsLiahen())
                {
                    SetupLiahen(pdfWriter);
                }
                else
                {
                    SetupChov(pdfWriter);
                }

                // Closing the document finishes the PDF, and it has to happen before the using
                // block disposes the stream so that the output is complete.
                doc.Close();
                pdfWriter.Close();
            }
        }

        /// <summary>
        /// Draws two cover pages with absolute coordinates computed from landscape A4 (842 by 595
        /// points). Page 1 holds the long centered line and the title. Page 2 holds the title,
        /// start month, six-box registration number and the owner, holder and contact fields. The
        /// method then moves to a fresh page for the tables. Everything is drawn on DirectContent,
        /// so none of it shifts doc's flow position.
        /// </summary>
        private void SetupFirstPages(Farma farma, DateTime startDate, PdfWriter pdfWriter)
        {
            string titleLiahne = "REGISTER PREVÁDZKOVATEĽA LIAHNE";
            string titleChov = "REGISTER HYDINY A BEŽCOV V CHOVE";
            string registrationNumberText = "Registračné číslo {0}:";
            string ministerstvoNazov = "Ministerstvo pôdohospodárstva a rozvoja vidieka Slovenskej republiky, Dobrovičova 12, 812 66 Bratislava";

            BaseFont bfTitle = BaseFont.CreateFont(BaseFont.TIMES_BOLD, BaseFont.CP1250, false);
            BaseFont bfTimesRoman = BaseFont.CreateFont(BaseFont.TIMES_ROMAN, BaseFont.CP1250, false);
            BaseFont bfTimesRomanForTable = BaseFont.CreateFont(BaseFont.TIMES_ROMAN, BaseFont.CP1250, false);

            Font fontForRegistrationNumberCell = new Font(BaseFont.CreateFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1250, false), 14);       // Timesbold nemá latin-2, preto Helvetica bold

            pdfWriter.DirectContent.BeginText();
            pdfWriter.DirectContent.SetFontAndSize(BaseFont.CreateFont(BaseFont.TIMES_BOLD, BaseFont.CP1250, false), 14);
            pdfWriter.DirectContent.SetColorStroke(BaseColor.Blue);

            // Centered horizontally at 842 / 2 = 421 and vertically at 595 / 2 = 297.5, because
            // the portrait A4 width equals the landscape height.
            pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_CENTER, ministerstvoNazov, PageSize.A4.Rotate().Width / 2, PageSize.A4.Width / 2, 0);

            pdfWriter.DirectContent.SetFontAndSize(bfTitle, 18);
            pdfWriter.DirectContent.SetColorStroke(BaseColor.Black);
            // The title sits at 595 / 4 = 148.75 points from the bottom, below the centered line,
            // and its text depends on IsLiahen.
            pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_CENTER, farma.IsLiahen() ? titleLiahne : titleChov, PageSize.A4.Rotate().Width / 2, PageSize.A4.Width / 4, 0);
            pdfWriter.DirectContent.EndText();

            // Ends cover page 1; the remaining fields go on cover page 2.
            doc.NewPage();

            pdfWriter.DirectContent.BeginText();
            pdfWriter.DirectContent.SetFontAndSize(bfTitle, 18);
            // On page 2 the title is placed 10 points below doc's top margin line.
            pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_CENTER, farma.IsLiahen() ? titleLiahne : titleChov, PageSize.A4.Rotate().Width / 2, doc.GetTop(10), 0);
            pdfWriter.DirectContent.SetFontAndSize(bfTimesRoman, 12);
            // Both lines share y = 595 - 60 = 535. The start month goes at x = 210.5, a quarter of
            // the width, while the notebook number label ends at x = 631.5 and has no value
            // printed after it.
            pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_LEFT, "Od mesiac/roku: " + startDate.ToString("MM.yyyy"), PageSize.A4.Rotate().Width / 4, PageSize.A4.Rotate().Height - 60, 0);
            pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_RIGHT, "Poradové číslo zošita: ", PageSize.A4.Rotate().Width / 2 + PageSize.A4.Rotate().Width / 4, PageSize.A4.Rotate().Height - 60, 0);
            pdfWriter.DirectContent.EndText();

            PdfPTable registrationNumberTable = new PdfPTable(7);                       // Tabuľka pre registračné číslo hydiny
            // 181 + 6 × 20 = 301 points, so the widths match TotalWidth exactly and each digit box
            // is 20 points wide.
            float[] registrationNumberTableWidths = new float[] { 181f, 20f, 20f, 20f, 20f, 20f, 20f };
            registrationNumberTable.TotalWidth = 301;                                   //  Musí sedieť tiež celková šírka
            registrationNumberTable.SetWidths(registrationNumberTableWidths);

            // "Registračné číslo n:" a šesť buniek pre číslice
            registrationNumberTable.AddCell(new PdfPCell(new Phrase(String.Format(registrationNumberText, farma.IsLiahen() ? "liahne" : "chovu"), fontForRegistrationNumberCell)) { HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, PaddingTop = 4, PaddingBottom = 4 });
            // Each of the first six elements of farma.Cislo gets its own cell, so Cislo needs at
            // least six elements; anything beyond the sixth is not shown here.
            for (int i = 0; i < 6; i++)
            {
                registrationNumberTable.AddCell(new PdfPCell(new Phrase(farma.Cislo[i].ToString(), fontForRegistrationNumberCell)) { HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, PaddingTop = 4, PaddingBottom = 4 });
                
            }
            // Writes the single row with its top-left corner at (271, 500); x = 271 is about (842
            // - 301) / 2, which centers the 301-point table horizontally.
            registrationNumberTable.WriteSelectedRows(0, 1, 271, 500, pdfWriter.DirectContent);

            pdfWriter.DirectContent.BeginText();
            pdfWriter.DirectContent.SetFontAndSize(bfTimesRoman, 12);
            // Labels are placed every 90 points downward from y = 440 at x = 210.5, and the
            // matching values below are drawn 20 points lower at 420, 330, 240, 150 and 60.
            pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_LEFT, "Meno a priezvisko vlastníka alebo názov alebo obchodné meno vlastníka:", PageSize.A4.Rotate().Width / 4, 440, 0);
            pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_LEFT, "Miesto trvalého pobytu alebo sídlo vlastníka: ", PageSize.A4.Rotate().Width / 4, 350, 0);
            pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_LEFT, "Meno a priezvisko držiteľa alebo názov alebo obchodné meno držiteľa: ", PageSize.A4.Rotate().Width / 4, 260, 0);
            pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_LEFT, "Miesto trvalého pobytu alebo sídlo držiteľa: ", PageSize.A4.Rotate().Width / 4, 170, 0);
          
            pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_LEFT, "Telefónne číslo: ", PageSize.A4.Rotate().Width / 4, 80, 0);
            // Fax and e-mail share the phone line, at offsets of 120 and 240 points from x =
            // 210.5.
            pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_LEFT, "číslo faxu:", PageSize.A4.Rotate().Width / 4 + 120, 80, 0);
            pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_LEFT, "e-mailová adresa:", PageSize.A4.Rotate().Width / 4 + 240, 80, 0);
            pdfWriter.DirectContent.EndText();

            pdfWriter.DirectContent.SetFontAndSize(bfTimesRomanForTable, 14);
            // Values are drawn with ColumnText at the same x as their labels; the null-conditional
            // chains keep a missing address, holder or contact from throwing a
            // NullReferenceException here.
            ColumnText.ShowTextAligned(pdfWriter.DirectContent, Element.ALIGN_LEFT, new Phrase(farma.Nazov), PageSize.A4.Rotate().Width / 4, 420, 0);
            ColumnText.ShowTextAligned(pdfWriter.DirectContent, Element.ALIGN_LEFT, new Phrase(farma.Adresa?.ToAppendedString()), PageSize.A4.Rotate().Width / 4, 330, 0);
            ColumnText.ShowTextAligned(pdfWriter.DirectContent, Element.ALIGN_LEFT, new Phrase(farma.Drzitel?.ToAppendedString()), PageSize.A4.Rotate().Width / 4, 240, 0);
            ColumnText.ShowTextAligned(pdfWriter.DirectContent, Element.ALIGN_LEFT, new Phrase(farma.Drzitel?.Adresa?.ToAppendedString()), PageSize.A4.Rotate().Width / 4, 150, 0);
            // The phone field falls back to Mobil when Telefon is null.
            ColumnText.ShowTextAligned(pdfWriter.DirectContent, Element.ALIGN_LEFT, new Phrase(farma.Kontakt?.Telefon ?? farma.Kontakt?.Mobil), PageSize.A4.Rotate().Width / 4, 60, 0);
            ColumnText.ShowTextAligned(pdfWriter.DirectContent, Element.ALIGN_LEFT, new Phrase(farma.Kontakt?.Fax), PageSize.A4.Rotate().Width / 4 + 120, 60, 0);
            ColumnText.ShowTextAligned(pdfWriter.DirectContent, Element.ALIGN_LEFT, new Phrase(farma.Kontakt?.Email), PageSize.A4.Rotate().Width / 4 + 240, 60, 0);

            // Leaves cover page 2, so the first table page begins empty.
            doc.NewPage();
        }

        /// <summary>
        /// Writes pageCount table pages in the 13-column Liahen layout. Each page gets a heading
        /// paragraph with the farm number, a footnote, and month, year and page boxes at absolute
        /// positions. A two-row header follows, then the page's records, then blank numbered rows
        /// until there are 20. Finally comes a page break, unless this is the last page.
        /// </summary>
        private void SetupLiahen(PdfWriter pdfWriter)           
        {
            for (int i = 0; i < pageCount; i++)
            {
                // SpacingAfter = 50 pushes the table below the level where the boxes are drawn at
                // doc.GetTop(0) - 50.
                doc.Add(new Paragraph("Register prevádzkovateľa liahne č.: " + farma.Cislo, new Font(BaseFont.CreateFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1250, false), 14)) { SpacingAfter = 50, Alignment = Element.ALIGN_CENTER });

                pdfWriter.DirectContent.BeginText();
                pdfWriter.DirectContent.SetFontAndSize(headerFont.BaseFont, 8);
                // The footnote sits 20 points above the bottom edge at the left margin, in size 8.
                pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_LEFT, "* Podľa číselníka druhov a kategórií hydiny a bežcov pre potreby centrálnej evidencie hydiny a bežcov.", doc.GetLeft(0), 20, 0);

                // Each label is right-aligned to end at the x where its box begins, and its
                // baseline lies 8 points below the box top (58 versus 50), so label and box read
                // as one line.
                pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_RIGHT, "Mesiac:  ", 266.77f, doc.GetTop(0) - 58, 0);        // Text before 1st box
                pdfWriter.DirectContent.EndText();
                // In a one-column table the width array only sets proportions, so the box width
                // comes from TotalWidth alone, here 61.69 points.
                PdfPTable monthTable = new PdfPTable(new float[] { 50.125f });            // Box for N to fill the month number
                monthTable.TotalWidth = 61.69f;                                           // Must be 50.125f * 1.23065002043

                monthTable.AddCell(new PdfPCell(new Phrase(startDate.ToString("MM"), headerFont)) { HorizontalAlignment = Element.ALIGN_LEFT, VerticalAlignment = 1 });
                // WriteSelectedRows places row 0's top-left corner at the given point, independent
                // of doc's flow.
                monthTable.WriteSelectedRows(0, 1, 266.77f, doc.GetTop(0) - 50, pdfWriter.DirectContent);

                // Rovnake ako to horné čo som robil ale s iným textom
                pdfWriter.DirectContent.BeginText();
                pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_RIGHT, "Rok:  ", 390.15f, doc.GetTop(0) - 58, 0);       // Text before 2nd box
                pdfWriter.DirectContent.EndText();

                PdfPTable yearTable = new PdfPTable(new float[] { 50.125f }) { TotalWidth = 61.69f };
                yearTable.AddCell(new PdfPCell(new Phrase(startDate.ToString("yyyy"), headerFont)) { HorizontalAlignment = Element.ALIGN_LEFT, VerticalAlignment = 1 });
                yearTable.WriteSelectedRows(0, 1, 390.15f, doc.GetTop(0) - 50, pdfWriter.DirectContent);

                pdfWriter.DirectContent.BeginText();
                pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_RIGHT, "Strana:  ", 760.3f, doc.GetTop(0) - 58, 0);
                pdfWriter.DirectContent.EndText();

                PdfPTable pageCountTable = new PdfPTable(new float[] { 50.125f }) { TotalWidth = 61.69f };
                // Subtracting 2 discounts the two cover pages, so the first table page shows 1,
                // the next 2, and so on.
                pageCountTable.AddCell(new PdfPCell(new Phrase((pdfWriter.CurrentPageNumber - 2).ToString(), headerFont)) { HorizontalAlignment = Element.ALIGN_LEFT, VerticalAlignment = 1 });
                pageCountTable.WriteSelectedRows(0, 1, 760.3f, doc.GetTop(0) - 50, pdfWriter.DirectContent);


                PdfPTable mainTable = new PdfPTable(13);     
                // The table spans the full width between doc's margins.
                mainTable.WidthPercentage = 100;

                //            | Druh          | Kategória    | Charakter    |
                // Číslo riadku    | a kategória * |               |          |
                PdfPCell[] row = new PdfPCell[13];
                row.ForEach<PdfPCell>(x => x = new PdfPCell() { Border = PdfPCell.NO_BORDER });
                // First header row: cells with Rowspan 2 also occupy their positions in the second
                // row, and the Colspan 3 cell covers indices 1 to 3, so indices 2 and 3 are not
                // assigned here.
                row[0] = new PdfPCell(new Phrase("Číslo riadku", headerFont)) { Rowspan = 2, Rotation = 90, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[1] = new PdfPCell(new Phrase("Druh a kategória * ", headerFont)) { Colspan = 3, HorizontalAlignment = Element.ALIGN_CENTER };
                row[4] = new PdfPCell(new Phrase("Dátum", headerFont)) { Rowspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[5] = new PdfPCell(new Phrase("Počet naskladnených vajec do inkubátora", headerFont)) { Rowspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[6] = new PdfPCell(new Phrase("Počet vajec vyradených z inkubátora", headerFont)) { Rowspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[7] = new PdfPCell(new Phrase("Počet vyliahnutej jednodňovej hydiny a bežcov", headerFont)) { Rowspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[8] = new PdfPCell(new Phrase("Drobný predaj jednodňovej hydiny a bežcov", headerFont)) { Rowspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[9] = new PdfPCell(new Phrase("Vývoz", headerFont)) { Rowspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[10] = new PdfPCell(new Phrase("Odsun jednodňovej hydiny a bežcov", headerFont)) { Rowspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[11] = new PdfPCell(new Phrase("Reg. číslo odberateľa", headerFont)) { Rowspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[12] = new PdfPCell(new Phrase("Kód krajiny (vývoz)", headerFont)) { Rowspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                mainTable.Rows.Add(new PdfPRow(row));

                //            |         | Druh | Kategória | Charakter |
                // Číslo riadku    |         |          |       |          |
                row = new PdfPCell[13];
                row.ForEach<PdfPCell>(x => x = new PdfPCell() { Border = PdfPCell.NO_BORDER });               // Set all cells in row to no border,
                // The second header row fills only indices 1 to 3 under the Colspan 3 cell; index
                // 0 and indices 4 to 12 are taken by the Rowspan 2 cells above.
                row[1] = new PdfPCell() { Phrase = new Phrase("Druh", headerFont), Rotation = 90, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[2] = new PdfPCell() { Phrase = new Phrase("Kategória", headerFont), Rotation = 90, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[3] = new PdfPCell() { Phrase = new Phrase("Charakter\nchovu", headerFont), Rotation = 90, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                mainTable.Rows.Add(new PdfPRow(row));

                // Get the 20 records for this page
                var pageRecords = records.GetMaxPossibleRange(i * 20, 20);

                // The page's records are requested from index i * 20 with a length of 20, e.g.
                // page index 2 asks for records 40 to 59.
                PdfPCell[] recordRowCells = null;

                // The foreach cast throws InvalidCastException for a record that is not a
                // RegisterLiahneViewModel.
                foreach (RegisterLiahneViewModel record in pageRecords)
                {
                    // GetRowCells writes the current rowCounter into column 0 before AddRow
                    // increments it, so the first record on a page is row 1.
                    recordRowCells = GetRowCells(true);
                    AddDruhKatChar(record, ref recordRowCells);

                    // Dates are printed as day, month and two-digit year separated by dots.
                    recordRowCells[4].Phrase = new Phrase(record.Datum.ToString("dd.MM.yy"), dataFont);
                    recordRowCells[5].Phrase = new Phrase(record.Naskladnenie.ToString(), dataFont);
                    recordRowCells[6].Phrase = new Phrase(record.Vyradenie.ToString(), dataFont);
                    recordRowCells[7].Phrase = new Phrase(record.Vyliahnutie.ToString(), dataFont);
                    recordRowCells[8].Phrase = new Phrase(record.Predaj.ToString(), dataFont);
                    recordRowCells[9].Phrase = new Phrase(record.Vyvoz.ToString(), dataFont);
                    recordRowCells[10].Phrase = new Phrase(record.Odsun.ToString(), dataFont);
                    // Registration number and country code are strings and go in unchanged.
                    recordRowCells[11].Phrase = new Phrase(record.RegCisloDO, dataFont);
                    recordRowCells[12].Phrase = new Phrase(record.KodKrajiny, dataFont);

                    AddRow(recordRowCells, ref mainTable);
                }

                // After n records rowCounter is n + 1, so this adds 20 - n blank numbered rows;
                // e.g. 7 records leave rows 8 to 20 empty, and a full page of 20 adds none.
                while (rowCounter < 21)                                         // Fill the remaining empty rows up to 20
                {
                    recordRowCells = GetRowCells(true);
                    AddRow(recordRowCells, ref mainTable);
                }

                // Adding the finished table places it in the flow below the heading paragraph.
                doc.Add(mainTable);
                
                // rowCounter is reset only here, together with the page break, which is why each
                // page numbers its rows 1 to 20.
                if (i + 1 < pageCount)
                {
                    doc.NewPage();
                    rowCounter = 1;
                }
            }
        }

        /// <summary>
        /// Runs the same page loop as SetupLiahen, but in the 16-column Chov layout. It uses a
        /// four-row header and 50.125-point date and page boxes at other x positions. Its
        /// RegisterChovuViewModel records add start state, the change counts and end state.
        /// </summary>
        private void SetupChov(PdfWriter pdfWriter)                          
        {
            for (int i = 0; i < pageCount; i++)
            {
                doc.Add(new Paragraph("Register hydiny a bežcov v chove č.: " + farma.Cislo, new Font(BaseFont.CreateFont(BaseFont.HELVETICA_BOLD, BaseFont.CP1250, false), 14)) { SpacingAfter = 50, Alignment = Element.ALIGN_CENTER });

                pdfWriter.DirectContent.BeginText();
                pdfWriter.DirectContent.SetFontAndSize(headerFont.BaseFont, 8);
                pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_LEFT, "* Podľa číselníka druhov a kategórií hydiny a bežcov pre potreby centrálnej evidencie hydiny a bežcov.", doc.GetLeft(0), 20, 0);

                // Date fields
                pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_RIGHT, "Mesiac:  ", 220.5f, doc.GetTop(0) - 58, 0);
                pdfWriter.DirectContent.EndText();
                PdfPTable monthTable = new PdfPTable(new float[] { 50.125f }) { TotalWidth = 50.125f };   // TotalWidth = celkova sirka stlpcov spolu
                monthTable.AddCell(new PdfPCell(new Phrase(startDate.ToString("MM"), headerFont)) { HorizontalAlignment = Element.ALIGN_LEFT, VerticalAlignment = 1 });
                monthTable.WriteSelectedRows(0, 1, 220.5f, doc.GetTop(0) - 50, pdfWriter.DirectContent);

                pdfWriter.DirectContent.BeginText();
                pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_RIGHT, "Rok:  ", 320.75f, doc.GetTop(0) - 58, 0);
                pdfWriter.DirectContent.EndText();
                PdfPTable yearTable = new PdfPTable(new float[] { 50.125f }) { TotalWidth = 50.125f };
                yearTable.AddCell(new PdfPCell(new Phrase(startDate.ToString("yyyy"), headerFont)) { HorizontalAlignment = Element.ALIGN_LEFT, VerticalAlignment = 1 });
                yearTable.WriteSelectedRows(0, 1, 320.75f, doc.GetTop(0) - 50, pdfWriter.DirectContent);

                pdfWriter.DirectContent.BeginText();
                pdfWriter.DirectContent.ShowTextAligned(Element.ALIGN_RIGHT, "Strana:  ", 721.75f, doc.GetTop(0) - 58, 0);
                pdfWriter.DirectContent.EndText();
                PdfPTable pageCountTable = new PdfPTable(new float[] { 50.125f }) { TotalWidth = 50.125f };
                // Same numbering as the Liahen layout: the two cover pages are not counted.
                pageCountTable.AddCell(new PdfPCell(new Phrase((pdfWriter.CurrentPageNumber - 2).ToString(), headerFont)) { HorizontalAlignment = Element.ALIGN_LEFT, VerticalAlignment = 1 });
                pageCountTable.WriteSelectedRows(0, 1, 721.75f, doc.GetTop(0) - 50, pdfWriter.DirectContent);

                //  ------------------------------------------------------------------------------------------------
                PdfPTable mainTable = new PdfPTable(16);                                            // The page table with rows for entering records
                mainTable.WidthPercentage = 100;

                //            | Druh          | Kategória     | Charakter       
                // Číslo riadku    | a kategória * |               |              
                PdfPCell [] row = new PdfPCell[16];
                row.ForEach<PdfPCell>(x => x = new PdfPCell() { Border = PdfPCell.NO_BORDER });               // Nastavi vsetky neinicializovane bunky na No Border aby to fungovalo
                // Header row 1 of 4: indices 0, 4, 5 and 15 span all four header rows, the Colspan
                // 3 cell covers 1 to 3 only in this row, and the change-of-state cell spans
                // columns 6 to 14 over rows 1 and 2.
                row[0] = new PdfPCell(new Phrase("Číslo riadku", headerFont)) { Rowspan = 4, Rotation = 90, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[1] = new PdfPCell(new Phrase("Druh a kategória * ", headerFont)) { Colspan = 3, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 15 };
                row[4] = new PdfPCell(new Phrase("Dátum zmeny", headerFont)) { Rowspan = 4, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[5] = new PdfPCell(new Phrase("Počiatočný stav", headerFont)) { Rowspan = 4, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[6] = new PdfPCell(new Phrase("zmena stavu", headerFont)) { Rowspan = 2, Colspan = 9, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[15] = new PdfPCell(new Phrase("Konečný stav", headerFont)) { Rowspan = 4, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                mainTable.Rows.Add(new PdfPRow(row));

                //            |         | Druh | Kategória | Charakter
                // Číslo riadku |         |      |           |           
                row = new PdfPCell[16];
                row.ForEach<PdfPCell>(x => x = new PdfPCell() { Border = PdfPCell.NO_BORDER });               // Nastavi vsetky neinicializovane bunky na No Border aby to fungovalo
                // Row 2 fills only 1 to 3, each spanning rows 2 to 4 below the Colspan 3 cell;
                // columns 6 to 14 are still covered by the Rowspan 2 cell above.
                row[1] = new PdfPCell() { Phrase = new Phrase("Druh", headerFont), Rowspan = 3, Rotation = 90, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[2] = new PdfPCell() { Phrase = new Phrase("Kategória", headerFont), Rowspan = 3, Rotation = 90, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[3] = new PdfPCell() { Phrase = new Phrase("Charakter\nchovu", headerFont), Rowspan = 3, Rotation = 90, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                mainTable.Rows.Add(new PdfPRow(row));
             
                row = new PdfPCell[16];
                row.ForEach<PdfPCell>(x => x = new PdfPCell() { Border = PdfPCell.NO_BORDER });               // Nastavi vsetky neinicializovane bunky na No Border aby to fungovalo
                // Row 3 splits the change-of-state block: columns 6 to 10, 13 and 14 span rows 3
                // and 4, and index 11 spans columns 11 and 12 with a fixed height of 15 × 1.2 = 18
                // points.
                row[6] = new PdfPCell() { Phrase = new Phrase("Úhyn",  headerFont), Rowspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[7] = new PdfPCell() { Phrase = new Phrase("Strata (utratenie)",  headerFont), Rowspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[8] = new PdfPCell() { Phrase = new Phrase("Drobný predaj", headerFont), Rowspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[9] = new PdfPCell() { Phrase = new Phrase("Vývoz", headerFont), Rowspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[10] = new PdfPCell() { Phrase = new Phrase("Dovoz", headerFont), Rowspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[11] = new PdfPCell() { Phrase = new Phrase("Premiestnenie", headerFont), Colspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, FixedHeight = (float)(15*1.2) };
                row[13] = new PdfPCell() { Phrase = new Phrase("Reg. číslo dodávateľa/odberateľa", headerFont), Rowspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                row[14] = new PdfPCell() { Phrase = new Phrase("Kód krajiny", headerFont), Rowspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                mainTable.Rows.Add(new PdfPRow(row));

                //            |         |    |    |        |    |    |        |     |     |     |      |      |       |      |       | 
                // Číslo riadku |         |Druh|Kat.| Char.  |dat.|Poč.| Úhyn  | Str |.pred|Vývoz|Dovoz |Prísun|Odsun  | Reg. | Kód   | konč.|
                row = new PdfPCell[16];
                row.ForEach<PdfPCell>(x => x = new PdfPCell() { Border = PdfPCell.NO_BORDER });               // Nastavi vsetky neinicializovane bunky na No Border aby to fungovalo                           
                // Row 4 fills only the two cells under index 11's Colspan 2, at indices 11 and 12;
                // every other column is already covered by a span from above.
                row[11] = new PdfPCell() { Phrase = new Phrase("Prísun", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, FixedHeight = 15 };
                row[12] = new PdfPCell() { Phrase = new Phrase("Odsun", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, FixedHeight = 15 };
                mainTable.Rows.Add(new PdfPRow(row));

                // Same slicing as SetupLiahen: page index i starts at record i * 20.
                var pageRecords = records.GetMaxPossibleRange(i * 20, 20);

                PdfPCell[] recordRowCells = null;

                // Each record must be a RegisterChovuViewModel or the foreach cast throws
                // InvalidCastException. Columns 5 to 15 hold start state, the change counts,
                // supplier or buyer number, country code and end state, in that order.
                foreach (RegisterChovuViewModel record in pageRecords)                                   // Pridanie dát do tabuľky
                {
                    recordRowCells = GetRowCells(false);
                    AddDruhKatChar(record, ref recordRowCells);

                    recordRowCells[4].Phrase = new Phrase(record.Datum.ToString("dd.MM.yy"), dataFont);
                    recordRowCells[5].Phrase = new Phrase(record.PociatocnyStav.ToString(), dataFont);
                    recordRowCells[6].Phrase = new Phrase(record.Uhyn.ToString(), dataFont);
                    recordRowCells[7].Phrase = new Phrase(record.Strata.ToString(), dataFont);
                    recordRowCells[8].Phrase = new Phrase(record.DrobnyPredaj.ToString(), dataFont);
                    recordRowCells[9].Phrase = new Phrase(record.Vyvoz.ToString(), dataFont);
                    recordRowCells[10].Phrase = new Phrase(record.Dovoz.ToString(), dataFont);
                    recordRowCells[11].Phrase = new Phrase(record.Prisun.ToString(), dataFont);
                    recordRowCells[12].Phrase = new Phrase(record.Odsun.ToString(), dataFont);
                    recordRowCells[13].Phrase = new Phrase(record.RegCisloDO, dataFont);
                    recordRowCells[14].Phrase = new Phrase(record.KodKrajiny, dataFont);
                    recordRowCells[15].Phrase = new Phrase(record.KonecnyStav.ToString(), dataFont);

                    AddRow(recordRowCells, ref mainTable);
                }

                // Pads to 20 rows exactly as in SetupLiahen.
                while (rowCounter < 21)                                         // Fill the remaining empty rows up to 20
                {
                    recordRowCells = GetRowCells(false);
                    AddRow(recordRowCells, ref mainTable);
                }

                doc.Add(mainTable);

                if (i + 1 < pageCount)                                          // Insert new page and reset rowCounter if needed
                {
                    doc.NewPage();
                    rowCounter = 1;
                }
            }
        }

        /// <summary>
        /// Appends one data row and advances the page's row number. Every data or blank row goes
        /// through here, so rowCounter stays equal to the next row's number and the padding loops
        /// stop at 21; header rows bypass this method and are not counted.
        /// </summary>
        private void AddRow(PdfPCell[] cells, ref PdfPTable mainTable)
        {
            mainTable.Rows.Add(new PdfPRow(cells));
            rowCounter++;
        }

        /// <summary>
        /// Writes species, category and character into columns 1 to 3, which sit in the same place
        /// in both layouts, using each value's ToString.
        /// </summary>
        private void AddDruhKatChar(RegisterViewModel record, ref PdfPCell[] recordRowCells)
        {
            recordRowCells[1].Phrase = new Phrase(record.Druh.ToString(), dataFont);
            recordRowCells[2].Phrase = new Phrase(record.Kategoria.ToString(), dataFont);
            recordRowCells[3].Phrase = new Phrase(record.Charakter.ToString(), dataFont);
        }

        /// <summary>
        /// Allocates a row array sized for the layout, 13 for Liahen and 16 for Chov, and sets
        /// column 0 from rowCounter without changing it; the counter advances only when the row is
        /// added through AddRow.
        /// </summary>
        private PdfPCell[] GetRowCells(bool isLiahen)
        {
            PdfPCell[] recordRowCells = new PdfPCell[isLiahen ? 13 : 16];
            recordRowCells.ForEach<PdfPCell>(x => x = new PdfPCell() { HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, FixedHeight = 20, UseVariableBorders = true });
            AddRiadok(rowCounter, ref recordRowCells);

            return recordRowCells;
        }

        /// <summary>
        /// Puts the row number in column 0 with riadokFont; rowIndex is passed in, so the caller
        /// decides which number appears.
        /// </summary>
        private void AddRiadok(int rowIndex, ref PdfPCell[] recordRowCells)
        {
            recordRowCells[0].Phrase = new Phrase(rowIndex.ToString(), riadokFont);
        }   
    }
}
