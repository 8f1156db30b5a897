/*
 * Renders a report view model into a PDF as a form-style grid in which each digit of a number sits
 * in its own narrow column. The constructor does all the work: it opens the output file, attaches
 * a page event handler, and picks one of two layouts, a 41-column one when
 * viewModel.Farma.IsLiahen() is true and a 51-column one otherwise. Each layout builds one table
 * per page: four header rows, then numbered data rows padded with blank rows up to 20, then border
 * colours and orange row banding. The rowCounter field carries the current row number between
 * GetRowCells, AddRow and the page loops, so cells must be built before their row is added, and
 * the counter is reset before each following page.
 */
using WeldeTia.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using WeldeTia.ViewModels;

namespace WeldeTia.PDF
{
    /// <summary>
    /// Writes the whole PDF during construction, so a new instance means the file at filePath has
    /// already been written and closed.
    /// </summary>
    public class PdfHlasenie : PdfFile
    {
        private HlasenieViewModel viewModel;
        /// <summary>
        /// Number of table pages, fixed in the constructor from the record count (20 records per
        /// page). It counts records, not output rows.
        /// </summary>
        private int pageCount;
        /// <summary>
        /// 1-based number of the next data row on the current page. GetRowCells reads it and AddRow
        /// advances it; the padding loops stop when it reaches 21.
        /// </summary>
        private int rowCounter;
        /// <summary>
        /// Three sizes of the same Helvetica face: 10 pt for row numbers, 7 pt for header labels
        /// and 11 pt for data digits.
        /// </summary>
        private Font riadokFont { get; set; }
        private Font headerFont { get; set; }
        private Font dataFont { get; set; }

        public PdfHlasenie(String filePath, HlasenieViewModel viewModel) : base(filePath)
        {
            this.viewModel = viewModel;
            // CP1250 is the Central European code page, which covers the Slovak diacritics in the
            // header labels, such as č, á and ý. The false flag leaves the font unembedded.
            headerFont = new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1250, false), 7);
            dataFont = new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1250, false), 11);
            riadokFont = new Font(BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1250, false), 10);
            // Row numbering starts at 1 for the first page.
            rowCounter = 1;
            // Example: 45 records gives ceil(45 / 20) = 3 pages. For 1 to 15 records, ceil would
            // also give 1, so the > 15 test matters only for 0 records: ceil(0) is 0, and the
            // result is forced to 1 so an empty report still prints one blank form.
            pageCount = viewModel.Records.Count() > 15 ? (int)Math.Ceiling((double)viewModel.Records.Count() / 20) : 1;
            // FileMode.Create overwrites any existing file. FileShare.Read lets other readers open
            // the file while it is written.
            using (FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                PdfWriter writer = PdfWriter.GetInstance(base.doc, stream);
                // The event handler gets the farm and the full view model. Whatever it draws on
                // each page is separate from the tables built here.
                writer.PageEvent = new HlaseniePdfEvents(viewModel.Farma, viewModel);
                base.doc.Open();
                // One layout is chosen for the whole document. The record casts inside each method
                // assume the records match the layout.
                if (viewModel.Farma.IsLiahen())
                {
                    SetupLiahen();
                }
                else
                {
                    SetupChov();
                }
                // Both closes run inside the using block, so the document finishes writing its
                // content before the FileStream is disposed.
                base.doc.Close();
                writer.Close();
            }
        }

        /// <summary>
        /// Builds the 41-column layout page by page. Each page gets its slice of records, one row
        /// per record or one per entry in PresunyGroup, blank filler rows, then borders and
        /// banding. Columns: 0 row number, 1-4 species/category/character, 5-11, 12-18, 19-25 and
        /// 26-32 four seven-digit count groups, 33-38 export count, 39-40 export country code.
        /// </summary>
        private void SetupLiahen()
        {
            for (int iPage = 0; iPage < pageCount; iPage++)
            {
                int iCell = 0;
                // A blank paragraph with 80 points of space after it pushes the table down from
                // the top margin.
                doc.Add(new Paragraph(" ") { SpacingAfter = 80 });
                PdfPTable table = new PdfPTable(41) { WidthPercentage = 100 };
                PdfPCell[] headerRows = new PdfPCell[41];
                headerRows.ForEach<PdfPCell>(x => x = new PdfPCell() { Border = 0 });

                // Riadok spans header rows 0 to 2, so its column holds only the letter A in header
                // row 3.
                headerRows[0] = new PdfPCell(new Phrase("Riadok", headerFont)) { Rowspan = 3, Rotation = 90, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[1] = new PdfPCell(new Phrase("Druh a kategória * ", headerFont)) { Colspan = 4, HorizontalAlignment = Element.ALIGN_CENTER };
                headerRows[5] = new PdfPCell(new Phrase("Počet naskladnených vajec do inkubátora", headerFont)) { Rowspan = 3, Colspan = 7, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[12] = new PdfPCell(new Phrase("Počet vajec v inkubácií na konci mesiaca", headerFont)) { Rowspan = 3, Colspan = 7, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[19] = new PdfPCell(new Phrase("Počet vyliahnutej jednodňovej hydiny a bežcov za mesiac", headerFont)) { Rowspan = 3, Colspan = 7, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[26] = new PdfPCell(new Phrase("Drobný predaj jednodňovej hydiny a bežcov", headerFont)) { Rowspan = 3, Colspan = 7, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                // Vývoz spans only two header rows, which leaves header row 2 for its sub-labels
                // at columns 33 and 39.
                headerRows[33] = new PdfPCell(new Phrase("Vývoz", headerFont)) { Rowspan = 2, Colspan = 8, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                table.Rows.Add(new PdfPRow(headerRows));

                headerRows = new PdfPCell[41];
                headerRows.ForEach<PdfPCell>(x => x = new PdfPCell() { Border = 0 });
                // Second header row: the sub-columns under the four-column "Druh a kategória"
                // group. Charakter spans columns 3 and 4, because the character code is printed
                // one letter per column.
                headerRows[1] = new PdfPCell() { Phrase = new Phrase("Druh", headerFont), Rowspan = 2, Rotation = 90, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[2] = new PdfPCell() { Phrase = new Phrase("Kategória", headerFont), Rowspan = 2, Rotation = 90, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[3] = new PdfPCell() { Phrase = new Phrase("Charakter\nchovu", headerFont), Rowspan = 2, Colspan = 2, Rotation = 90, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };

                table.Rows.Add(new PdfPRow(headerRows));

                headerRows = new PdfPCell[41];
                headerRows.ForEach<PdfPCell>(x => x = new PdfPCell() { Border = 0 });
                headerRows[33] = new PdfPCell() { Phrase = new Phrase("počet ks", headerFont), Colspan = 6, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[39] = new PdfPCell() { Phrase = new Phrase("kód krajiny", headerFont), Colspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };

                table.Rows.Add(new PdfPRow(headerRows));

                headerRows = new PdfPCell[41];
                headerRows.ForEach<PdfPCell>(x => x = new PdfPCell() { Border = 0 });
                // Fourth header row of column letters. Its colspans must match the data groups so
                // the letters sit above the digit cells they label.
                headerRows[0] = new PdfPCell() { Phrase = new Phrase("A", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[1] = new PdfPCell() { Phrase = new Phrase("B", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[2] = new PdfPCell() { Phrase = new Phrase("C", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[3] = new PdfPCell() { Phrase = new Phrase("D", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, Colspan = 2 };
                headerRows[5] = new PdfPCell() { Phrase = new Phrase("E", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, Colspan = 7 };
                headerRows[12] = new PdfPCell() { Phrase = new Phrase("F", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, Colspan = 7 };
                headerRows[19] = new PdfPCell() { Phrase = new Phrase("G", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, Colspan = 7 };
                headerRows[26] = new PdfPCell() { Phrase = new Phrase("H", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, Colspan = 7 };
                headerRows[33] = new PdfPCell() { Phrase = new Phrase("I", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, Colspan = 6 };
                headerRows[39] = new PdfPCell() { Phrase = new Phrase("J", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, Colspan = 2 };

                table.Rows.Add(new PdfPRow(headerRows));
                // The page's share of records is requested as 20 records starting at offset iPage
                // * 20, so page 1 starts at record 20.
                List<IHlasenieRecord> records = viewModel.Records.ToList().GetMaxPossibleRange(iPage * 20, 20);

                PdfPCell[] recordRowCells = null;
                // The foreach casts each item to HlasenieLiahneRecordViewModel and throws
                // InvalidCastException for any other record type. The `as` casts below yield null,
                // and so a NullReferenceException, if Record is not a RegisterLiahneViewModel.
                foreach (HlasenieLiahneRecordViewModel record in records)
                {
                    recordRowCells = GetRowCells(true);
                    AddDruhKatChar(record.Record, ref recordRowCells);
                    // Numbers are right-aligned one digit per cell so that the last digit lands in
                    // the group's final column. Example: Naskladnenie 345 has length 3, so iCell =
                    // 12 - 3 = 9 and the digits go to columns 9, 10 and 11. Zero or negative
                    // values leave the group blank. A number with more than seven digits would
                    // start left of column 5 and overwrite the preceding group.
                    if ((record.Record as RegisterLiahneViewModel).Naskladnenie > 0)
                    {
                        string naskladnenie = (record.Record as RegisterLiahneViewModel).Naskladnenie.ToString();
                        iCell = (12 - naskladnenie.Length);
                        for (int cell = 0; cell < naskladnenie.Length; cell++)
                        {
                            recordRowCells[iCell + cell].Phrase = new Phrase(naskladnenie[cell].ToString(), dataFont);
                        }
                    }
                    // Unlike the other three counts, the end-of-month value is written even when
                    // it is 0. Its digits end at column 18.
                    string konecnyStav = record.Record.KonecnyStav.ToString();
                    iCell = (19 - konecnyStav.Length);
                    for (int cell = 0; cell < konecnyStav.Length; cell++)
                    {
                        recordRowCells[iCell + cell].Phrase = new Phrase(konecnyStav[cell].ToString(), dataFont);
                    }
                    if ((record.Record as RegisterLiahneViewModel).Vyliahnutie > 0)
                    {
                        string vyliahnutie = (record.Record as RegisterLiahneViewModel).Vyliahnutie.ToString();
                        iCell = (26 - vyliahnutie.Length);
                        for (int cell = 0; cell < vyliahnutie.Length; cell++)
                        {
                            recordRowCells[iCell + cell].Phrase = new Phrase(vyliahnutie[cell].ToString(), dataFont);
                        }
                    }
                    if ((record.Record as RegisterLiahneViewModel).Predaj > 0)
                    {
                        string predaj = (record.Record as RegisterLiahneViewModel).Predaj.ToString();
                        iCell = (33 - predaj.Length);
                        for (int cell = 0; cell < predaj.Length; cell++)
                        {
                            recordRowCells[iCell + cell].Phrase = new Phrase(predaj[cell].ToString(), dataFont);
                        }
                    }
                    // With no PresunyGroup entries the record takes a single row. Otherwise it
                    // takes one row per entry, and the counts above appear only on the first of
                    // those rows.
                    if (record.PresunyGroup.Count() == 0)
                    {
                        AddRow(recordRowCells, ref table);
                    }
                    else
                    {
                        // Each entry's count is right-aligned to end at column 38. The first two
                        // characters of Item1 go to columns 39 and 40, so Item1 must have at least
                        // two characters or indexing throws.
                        foreach (Tuple<string, int> presun in record.PresunyGroup)
                        {
                            string vyvozPocet = presun.Item2.ToString();
                            iCell = (39 - vyvozPocet.Length);
                            for (int cell = 0; cell < vyvozPocet.Length; cell++)
                            {
                                recordRowCells[iCell + cell].Phrase = new Phrase(vyvozPocet[cell].ToString(), dataFont);
                            }
                            recordRowCells[39].Phrase = new Phrase(presun.Item1[0].ToString(), dataFont);
                            recordRowCells[40].Phrase = new Phrase(presun.Item1[1].ToString(), dataFont);
                            AddRow(recordRowCells, ref table);
                            // A fresh row is built for the next entry, with the next row number
                            // and the same species, category and character repeated. After the
                            // last entry this fresh row is never added.
                            recordRowCells = GetRowCells(true);
                            AddDruhKatChar(record.Record, ref recordRowCells);
                        }
                    }
                }
                // Pads with empty numbered rows until row 20 is used. If the page's records
                // already produced 20 or more rows, nothing is added and the table can exceed 20
                // data rows.
                while (rowCounter < 21)
                {
                    recordRowCells = GetRowCells(true);
                    AddRow(recordRowCells, ref table);
                }
                // Borders and banding are applied after all rows exist, because both index table
                // rows by position. The borders also depend on which row is last.
                SetLiahenBorderColours(ref table);
                AddRowBackgroundColour(ref table);
                doc.Add(table);
                // rowCounter is reset only when another page follows, so numbering restarts at 1
                // on each page.
                if (iPage + 1 < pageCount)
                {
                    doc.NewPage();
                    this.rowCounter = 1;
                }
            }
        }

        /// <summary>
        /// Builds the 51-column layout the same way as SetupLiahen, with different groups. Columns:
        /// 0 row number, 1-4 species/category/character, 5-11 starting count, 12-17 deaths, 18-22
        /// losses, 23-27 small sales, 28-35 export (28-33 count, 34-35 country code), 36-43 import
        /// (36-41 count, 42-43 code), 44-50 ending count.
        /// </summary>
        private void SetupChov()
        {
            for (int iPage = 0; iPage < pageCount; iPage++)
            {
                int iCell = 0;
                // The spacer is 90 points here, against 80 in SetupLiahen, so this table starts
                // slightly lower.
                doc.Add(new Paragraph(" ") { SpacingAfter = 90 });
                PdfPTable table = new PdfPTable(51) { WidthPercentage = 100 };
                PdfPCell[] headerRows = new PdfPCell[51];
                headerRows.ForEach<PdfPCell>(x => x = new PdfPCell() { Border = 0 });

                headerRows[0] = new PdfPCell(new Phrase("Riadok", headerFont)) { Rowspan = 3, Rotation = 90, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[1] = new PdfPCell(new Phrase("Druh a kategória * ", headerFont)) { Colspan = 4, HorizontalAlignment = Element.ALIGN_CENTER };
                headerRows[5] = new PdfPCell(new Phrase("Stav na začiatku mesiaca", headerFont)) { Rowspan = 3, Colspan = 7, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                // Úhyn, Strata and Drobný predaj have six, five and five digit columns, narrower
                // than the seven-column count groups.
                headerRows[12] = new PdfPCell(new Phrase("Úhyn", headerFont)) { Rowspan = 3, Colspan = 6, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[18] = new PdfPCell(new Phrase("Strata (utratenie)", headerFont)) { Rowspan = 3, Colspan = 5, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[23] = new PdfPCell(new Phrase("Drobný predaj", headerFont)) { Rowspan = 3, Colspan = 5, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[28] = new PdfPCell(new Phrase("Vývoz", headerFont)) { Rowspan = 2, Colspan = 8, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                // Dovoz mirrors Vývoz: two header rows, with its count and country-code sub-labels
                // in header row 2 at columns 36 and 42.
                headerRows[36] = new PdfPCell(new Phrase("Dovoz", headerFont)) { Rowspan = 2, Colspan = 8, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[44] = new PdfPCell(new Phrase("Stav na konci mesiaca", headerFont)) { Rowspan = 3, Colspan = 7, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                table.Rows.Add(new PdfPRow(headerRows));

                headerRows = new PdfPCell[51];
                headerRows.ForEach<PdfPCell>(x => x = new PdfPCell() { Border = 0 });
                headerRows[1] = new PdfPCell() { Phrase = new Phrase("Druh", headerFont), Rowspan = 2, Rotation = 90, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[2] = new PdfPCell() { Phrase = new Phrase("Kategória", headerFont), Rowspan = 2, Rotation = 90, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[3] = new PdfPCell() { Phrase = new Phrase("Charakter\nchovu", headerFont), Rowspan = 2, Colspan = 2, Rotation = 90, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };

                table.Rows.Add(new PdfPRow(headerRows));

                headerRows = new PdfPCell[51];
                headerRows.ForEach<PdfPCell>(x => x = new PdfPCell() { Border = 0 });
                headerRows[28] = new PdfPCell() { Phrase = new Phrase("počet ks", headerFont), Colspan = 6, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[34] = new PdfPCell() { Phrase = new Phrase("kód krajiny", headerFont), Colspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[36] = new PdfPCell() { Phrase = new Phrase("počet ks", headerFont), Colspan = 6, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[42] = new PdfPCell() { Phrase = new Phrase("kód krajiny", headerFont), Colspan = 2, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };

                table.Rows.Add(new PdfPRow(headerRows));

                headerRows = new PdfPCell[51];
                headerRows.ForEach<PdfPCell>(x => x = new PdfPCell() { Border = 0 });
                headerRows[0] = new PdfPCell() { Phrase = new Phrase("A", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[1] = new PdfPCell() { Phrase = new Phrase("B", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[2] = new PdfPCell() { Phrase = new Phrase("C", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE };
                headerRows[3] = new PdfPCell() { Phrase = new Phrase("D", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, Colspan = 2 };
                headerRows[5] = new PdfPCell() { Phrase = new Phrase("E", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, Colspan = 7 };
                // The letter cells' colspans (7, 6, 5, 5, 6, 2, 6, 2, 7) must add up with columns
                // 0-4 to all 51 columns, keeping each letter over its data group.
                headerRows[12] = new PdfPCell() { Phrase = new Phrase("F", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, Colspan = 6 };
                headerRows[18] = new PdfPCell() { Phrase = new Phrase("G", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, Colspan = 5 };
                headerRows[23] = new PdfPCell() { Phrase = new Phrase("H", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, Colspan = 5 };
                headerRows[28] = new PdfPCell() { Phrase = new Phrase("I", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, Colspan = 6 };
                headerRows[34] = new PdfPCell() { Phrase = new Phrase("J", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, Colspan = 2 };
                headerRows[36] = new PdfPCell() { Phrase = new Phrase("K", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, Colspan = 6 };
                headerRows[42] = new PdfPCell() { Phrase = new Phrase("L", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, Colspan = 2 };
                headerRows[44] = new PdfPCell() { Phrase = new Phrase("M", headerFont), HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, Colspan = 7 };
                table.Rows.Add(new PdfPRow(headerRows));
                // Same paging slice as SetupLiahen: 20 records from offset iPage * 20.
                List<IHlasenieRecord> records = viewModel.Records.ToList().GetMaxPossibleRange(iPage * 20, 20);

                PdfPCell[] recordRowCells = null;
                // Here records must be HlasenieChovuRecordViewModel, and Record must be a
                // RegisterChovuViewModel for the `as` casts below to give a non-null value.
                foreach (HlasenieChovuRecordViewModel record in records)
                {
                    recordRowCells = GetRowCells(false);
                    AddDruhKatChar(record.Record, ref recordRowCells);

                    // PociatocnyStav is read through .Value, so a record without a value throws
                    // InvalidOperationException. All five counts in this layout are printed even
                    // when they are 0.
                    string pociatocnyStav = record.PociatocnyStav.Value.ToString();
                    iCell = (12 - pociatocnyStav.Length);
                    for (int cell = 0; cell < pociatocnyStav.Length; cell++)
                    {
                        recordRowCells[iCell + cell].Phrase = new Phrase(pociatocnyStav[cell].ToString(), dataFont);
                    }
                    string uhyn = (record.Record as RegisterChovuViewModel).Uhyn.ToString();
                    iCell = (18 - uhyn.Length);
                    for (int cell = 0; cell < uhyn.Length; cell++)
                    {
                        recordRowCells[iCell + cell].Phrase = new Phrase(uhyn[cell].ToString(), dataFont);
                    }
                    string strata = (record.Record as RegisterChovuViewModel).Strata.ToString();
                    iCell = (23 - strata.Length);
                    for (int cell = 0; cell < strata.Length; cell++)
                    {
                        recordRowCells[iCell + cell].Phrase = new Phrase(strata[cell].ToString(), dataFont);
                    }
                    string drobnyPredaj = (record.Record as RegisterChovuViewModel).DrobnyPredaj.ToString();
                    iCell = (28 - drobnyPredaj.Length);
                    for (int cell = 0; cell < drobnyPredaj.Length; cell++)
                    {
                        recordRowCells[iCell + cell].Phrase = new Phrase(drobnyPredaj[cell].ToString(), dataFont);
                    }
                    string konecnyStav = record.Record.KonecnyStav.ToString();
                    // 51 minus the length makes the ending count's last digit fall in column 50,
                    // the table's last column. Example: 1200 goes to columns 47 to 50.
                    iCell = (51 - konecnyStav.Length);
                    for (int cell = 0; cell < konecnyStav.Length; cell++)
                    {
                        recordRowCells[iCell + cell].Phrase = new Phrase(konecnyStav[cell].ToString(), dataFont);
                    }
                    if (record.PresunyGroup.Count() == 0)
                    {
                        AddRow(recordRowCells, ref table);
                    }
                    else
                    {
                        // Export entries are those with Item2 > 0. They are numbered 1, 2, ... in
                        // their original order before OrderBy sorts them by country code, so the
                        // number reflects input order, not sorted order.
                        var vyvoz = record.PresunyGroup
                        .Where(x => x.Item2 > 0)
                        .Select((Row, RowNumber) => new { RowNumber = RowNumber + 1, Row })
                       .OrderBy(x => x.Row.Item1);
                        // Import entries use Item3 > 0 and are numbered the same way. An entry
                        // with both values positive appears in both lists, possibly under
                        // different numbers.
                        var dovoz = record.PresunyGroup
                       .Where(x => x.Item3 > 0)
                       .Select((Row, RowNumber) => new { RowNumber = RowNumber + 1, Row })
                      .OrderBy(x => x.Row.Item1);
                        // Default for a side with no match. Its Row is null, so the ?. reads in
                        // the projection give null count and code for that side.
                        var emptyRow = new { RowNumber = 0, Row = default(Tuple<string, int, int>) };
                        var full = vyvoz.FullOuterJoin(
                                   dovoz,
                                               x => x.RowNumber,
                                               y => y.RowNumber,
                                               (x, y, id) => new JoinedIEModel()
                                               {
                                                   Vyvoz = x.Row?.Item2,
                                                   VyvozKodKrajiny = x.Row?.Item1,
                                                   Dovoz = y.Row?.Item3,
                                                   DovozKodKrajiny = y.Row?.Item1
                                               }, emptyRow, emptyRow, null);
                        // Each joined line becomes one table row. As in SetupLiahen, the record's
                        // counts appear only on the first of these rows.
                        for (int iRow = 0; iRow < full.Count(); iRow++)
                        {
                            JoinedIEModel row = full.ElementAt(iRow);
                            // Vyvoz is a nullable int, so a missing export side compares as false
                            // and leaves columns 28 to 35 empty.
                            if (row.Vyvoz > 0)
                            {
                                string vyvozPocet = row.Vyvoz.ToString();
                                iCell = 34 - vyvozPocet.Length;
                                for (int cell = 0; cell < vyvozPocet.Length; cell++)
                                {
                                    recordRowCells[iCell + cell].Phrase = new Phrase(vyvozPocet[cell].ToString(), dataFont);
                                }
                                // The country code fills columns 34 and 35 one character each, so
                                // a non-empty code must have at least two characters.
                                recordRowCells[34].Phrase = new Phrase(row.VyvozKodKrajiny[0].ToString(), dataFont);
                                recordRowCells[35].Phrase = new Phrase(row.VyvozKodKrajiny[1].ToString(), dataFont);
                            }
                            if (row.Dovoz > 0)
                            {
                                string dovozPocet = row.Dovoz.ToString();
                                // Import digits end at column 41, just before the two code columns
                                // 42 and 43.
                                iCell = 42 - dovozPocet.Length;
                                for (int cell = 0; cell < dovozPocet.Length; cell++)
                                {
                                    recordRowCells[iCell + cell].Phrase = new Phrase(dovozPocet[cell].ToString(), dataFont);
                                }
                                recordRowCells[42].Phrase = new Phrase(row.DovozKodKrajiny[0].ToString(), dataFont);
                                recordRowCells[43].Phrase = new Phrase(row.DovozKodKrajiny[1].ToString(), dataFont);
                            }
                            // The row is added, then a fresh row with the next number and the
                            // repeated species, category and character is prepared for the next
                            // joined line. After the last line this fresh row goes unused.
                            AddRow(recordRowCells, ref table);
                            recordRowCells = GetRowCells(false);
                            AddDruhKatChar(record.Record, ref recordRowCells);
                        }
                    }
                }
                // Pads with blank numbered rows up to row 20, as in SetupLiahen. Row positions 4
                // to 23 then always exist for the banding and border code.
                while (rowCounter < 21)
                {
                    recordRowCells = GetRowCells(false);
                    AddRow(recordRowCells, ref table);
                }
                SetChovBorderColours(ref table);
                AddRowBackgroundColour(ref table);
                doc.Add(table);
                if (iPage + 1 < pageCount)
                {
                    doc.NewPage();
                    this.rowCounter = 1;
                }
            }
        }

        /// <summary>
        /// Paints data rows 1-5 and 11-15 orange. Table row index 4 is the first data row after the
        /// four header rows, so indexes 4-8 are rows 1-5, and 14-18 are rows 11-15. The padding to
        /// 20 rows guarantees these indexes exist.
        /// </summary>
        private void AddRowBackgroundColour(ref PdfPTable table)
        {
            for (int row = 4; row < 9; row++)
            {
                table.Rows[row].GetCells().ForEach(x => x.BackgroundColor = BaseColor.Orange);
                table.Rows[row + 10].GetCells().ForEach(x => x.BackgroundColor = BaseColor.Orange);
            }
        }

        /// <summary>
        /// The only place rowCounter is advanced, so every added row, blank filler included, takes
        /// the next number.
        /// </summary>
        private void AddRow(PdfPCell[] cells, ref PdfPTable mainTable)
        {
            mainTable.Rows.Add(new PdfPRow(cells));
            rowCounter++;
        }

        /// <summary>
        /// Makes a row array sized for the layout and writes the current rowCounter into column 0.
        /// The number is fixed at creation, so AddRow must follow before the next GetRowCells, or
        /// two rows would share a number.
        /// </summary>
        private PdfPCell[] GetRowCells(bool isLiahen)
        {
            PdfPCell[] recordRowCells = new PdfPCell[isLiahen ? 41 : 51];
            recordRowCells.ForEach<PdfPCell>(x => x = new PdfPCell() { HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_MIDDLE, BorderColor = BaseColor.Gray, UseVariableBorders = true });
            AddRiadok(rowCounter, ref recordRowCells);
            return recordRowCells;
        }

        /// <summary>
        /// Fills columns 1 to 4, which every data row repeats, including the extra export and
        /// import rows of one record.
        /// </summary>
        private void AddDruhKatChar(RegisterViewModel record, ref PdfPCell[] recordRowCells)
        {
            recordRowCells[1].Phrase = new Phrase(record.Druh.ToString(), dataFont);
            recordRowCells[2].Phrase = new Phrase(record.Kategoria.ToString(), dataFont);
           
            // Charakter's string form is split over columns 3 and 4, one character each. Only the
            // first two characters are printed, and a shorter string throws an index error.
            for (int i = 0; i < 2; i++)
            {
                recordRowCells[3 + i].Phrase = new Phrase(record.Charakter.ToString()[i].ToString(), dataFont);
            }
        }

        /// <summary>
        /// The row number uses the 10 pt font, between the header and data sizes.
        /// </summary>
        private void AddRiadok(int rowIndex, ref PdfPCell[] recordRowCells)
        {
            recordRowCells[0].Phrase = new Phrase(rowIndex.ToString(), riadokFont);
        }

        /// <summary>
        /// Draws the black frame and group dividers of the 51-column table. It runs over every row,
        /// header rows included, and makes the divider colour black on the edges of each group
        /// listed below.
        /// </summary>
        private void SetChovBorderColours(ref PdfPTable table)
        {
            for (int row = 0; row < table.Rows.Count; row++)
            {
                var rowItem = table.Rows[row].GetCells();
                // Row index 4, the first data row, gets a 1-pt black top edge that separates the
                // headers from the data. The table's last row gets a 1-pt black bottom edge. After
                // padding these are always different rows.
                if (row == 4)
                {
                    for (int i = 0; i < rowItem.Length; i++)
                    {
                        rowItem[i].BorderColorTop = BaseColor.Black;
                        rowItem[i].BorderWidthTop = 1;
                    }
                }
                else if (row + 1 == table.Rows.Count)
                {
                    for (int i = 0; i < rowItem.Length; i++)
                    {
                        rowItem[i].BorderColorBottom = BaseColor.Black;
                        rowItem[i].BorderWidthBottom = 1;
                    }
                }

                // Thicker outer left and right edges are set only from the data rows down. The
                // header rows keep default widths and get only the black colour.
                if (row >= 4)
                {
                    rowItem[0].BorderWidthLeft = 1;
                    rowItem[50].BorderWidthRight = 1;
                }
                rowItem[0].BorderColorLeft = BaseColor.Black;
                rowItem[0].BorderColorRight = BaseColor.Black;

                // Each pair below marks a group's first and last column: 1-4, 5-11, 12-17, 18-22,
                // 23-27, 28-35, 36-43 and 44-50. They match the column groups used for the data,
                // so changing a group width means changing both places.
                rowItem[1].BorderColorLeft = BaseColor.Black;
                rowItem[4].BorderColorRight = BaseColor.Black;

                rowItem[5].BorderColorLeft = BaseColor.Black;
                rowItem[11].BorderColorRight = BaseColor.Black;

                rowItem[12].BorderColorLeft = BaseColor.Black;
                rowItem[17].BorderColorRight = BaseColor.Black;

                rowItem[18].BorderColorLeft = BaseColor.Black;
                rowItem[22].BorderColorRight = BaseColor.Black;

                rowItem[23].BorderColorLeft = BaseColor.Black;
                rowItem[27].BorderColorRight = BaseColor.Black;

                rowItem[28].BorderColorLeft = BaseColor.Black;
                rowItem[35].BorderColorRight = BaseColor.Black;

                rowItem[36].BorderColorLeft = BaseColor.Black;
                rowItem[43].BorderColorRight = BaseColor.Black;

                rowItem[44].BorderColorLeft = BaseColor.Black;
                rowItem[50].BorderColorRight = BaseColor.Black;
            }
        }

        /// <summary>
        /// Same frame and divider logic as SetChovBorderColours, with the 41-column groups and
        /// column 40 as the right edge.
        /// </summary>
        private void SetLiahenBorderColours(ref PdfPTable table)
        {
            for (int row = 0; row < table.Rows.Count; row++)
            {
                var rowItem = table.Rows[row].GetCells();
                if (row == 4)
                {
                    for (int i = 0; i < rowItem.Length; i++)
                    {
                        rowItem[i].BorderColorTop = BaseColor.Black;
                        rowItem[i].BorderWidthTop = 1;
                    }
                }
                else if (row + 1 == table.Rows.Count)
                {
                    for (int i = 0; i < rowItem.Length; i++)
                    {
                        rowItem[i].BorderColorBottom = BaseColor.Black;
                        rowItem[i].BorderWidthBottom = 1;
                    }
                }

                // From the first data row down, column 0's left edge and column 40's right edge
                // are 1 pt wide.
                if (row >= 4)
                {
                    rowItem[0].BorderWidthLeft = 1;
                    rowItem[40].BorderWidthRight = 1;
                }
                rowItem[0].BorderColorLeft = BaseColor.Black;
                rowItem[0].BorderColorRight = BaseColor.Black;

                // Group edges: 1-4, 5-11, 12-18, 19-25, 26-32 and 33-40. These must stay in step
                // with the digit end columns 12, 19, 26 and 33 used in SetupLiahen.
                rowItem[1].BorderColorLeft = BaseColor.Black;
                rowItem[4].BorderColorRight = BaseColor.Black;

                rowItem[5].BorderColorLeft = BaseColor.Black;
                rowItem[11].BorderColorRight = BaseColor.Black;

                rowItem[12].BorderColorLeft = BaseColor.Black;
                rowItem[18].BorderColorRight = BaseColor.Black;

                rowItem[19].BorderColorLeft = BaseColor.Black;
                rowItem[25].BorderColorRight = BaseColor.Black;

                rowItem[26].BorderColorLeft = BaseColor.Black;
                rowItem[32].BorderColorRight = BaseColor.Black;

                rowItem[33].BorderColorLeft = BaseColor.Black;
                rowItem[40].BorderColorRight = BaseColor.Black;
            }
        }

    }
}
