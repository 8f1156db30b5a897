/*
 * Renders a set of animal movement records into an A4 PDF form and writes it to the given path
 * while the object is being constructed. The constructor checks that all records share one
 * supplier, one receiver and one intermediary, and uses the movement type to decide which farm
 * plays which role and which count is printed. It then binds a writer to the inherited doc and
 * hands the page content to Setup. For each page, Setup draws three party blocks at fixed
 * coordinates and a 19-column table of up to 25 movements, padded with empty numbered rows.
 * GetRowCells, AddRow and the shared rowCounter field keep the row labels in step, and
 * SetBorderColours styles each finished table before it is added.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WeldeTia.db;
using WeldeTia.Enums;
using WeldeTia.Interfaces;
using WeldeTia.ViewModels;

namespace WeldeTia.PDF
{
    public class PdfPresun : PdfFile
    {
        /// <summary>
        /// Movements in the order given; Setup reads them in slices of 25 per page.
        /// </summary>
        List<PresunViewModel> viewModels;
        /// <summary>
        /// One printed count per view model, in the same order, so index k belongs to
        /// viewModels[k]; filled from Odsun or Prisun depending on the movement type.
        /// </summary>
        List<int> recordsCounts;
        /// <summary>
        /// Producent
        /// </summary>
        Farma dodavatel;
        /// <summary>
        /// Zakaznik
        /// </summary>
        Farma odberatel;
        /// <summary>
        /// Null when the records carry no Sprostredkovatel; Setup then draws six empty registration
        /// boxes for this party.
        /// </summary>
        Farma sprostredkovatel;

        /// <summary>
        /// headerFont labels block headings, riadokFont (10 pt) labels fields and row numbers, and
        /// dataFont (14 pt) prints the values themselves.
        /// </summary>
        Font headerFont, dataFont, riadokFont;
        /// <summary>
        /// 1-based label of the next table row. GetRowCells reads it, AddRow advances it, and Setup
        /// resets it between pages, so each page numbers its rows 1 to 25.
        /// </summary>
        int rowCounter = 1;
        private int pageCount;

        /// <summary>
        /// Preconditions: every Register must implement IExport when presunType is ODSUN and
        /// IImport otherwise, and the list must hold at least one record, because Setup
        /// dereferences the supplier and the receiver.
        /// </summary>
        public PdfPresun(string filePath, List<PresunViewModel> viewModels, PresunType presunType, bool rusenie) : base(filePath, PageSize.A4)
        {
            this.viewModels = viewModels;
            // CP1250 is the Central European code page, so the Slovak letters in the labels, such
            // as ľ and č, can be encoded with the built-in Helvetica.
            BaseFont bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1250, false);
            headerFont = new Font(bf, 10, Font.BOLD);
            dataFont = new Font(bf, 14);
            riadokFont = new Font(bf, 10);

            // Grouping on the three parties yields one group when all records agree; a second
            // group means mixed parties and the document is refused. An empty list yields zero
            // groups and passes this check.
            if (viewModels.GroupBy(x => new { x.Register.Farma, x.Register.FarmaDO, x.Sprostredkovatel }).Count() > 1)
            {
                throw new ArgumentException("Presuny musia mat rovnakeho sprostredkovatela, dodavatela a odberatela");
            }

            // With ODSUN, the record's Farma is the sender, FarmaDO is the receiver and the count
            // comes from IExport.Odsun. Any other type swaps the two roles and reads
            // IImport.Prisun instead.
            if (presunType == PresunType.ODSUN)
            {
                recordsCounts = viewModels.Select(x => (x.Register as IExport).Odsun).ToList();
                // After the group check at most one distinct value remains, so SingleOrDefault
                // returns that value, or null for an empty list.
                dodavatel = viewModels.Select(x => x.Register.Farma).Distinct().SingleOrDefault();
                odberatel = viewModels.Select(x => x.Register.FarmaDO).Distinct().SingleOrDefault();
            }
            else
            {
                recordsCounts = viewModels.Select(x => (x.Register as IImport).Prisun).ToList();
                dodavatel = viewModels.Select(x => x.Register.FarmaDO).Distinct().SingleOrDefault();
                odberatel = viewModels.Select(x => x.Register.Farma).Distinct().SingleOrDefault();
            }
            sprostredkovatel = viewModels.Select(x => x.Sprostredkovatel).Distinct().SingleOrDefault();

            // Pages hold 25 rows each: up to 25 records give one page, 26 give ceil(1.04) = 2, and
            // 60 give ceil(2.4) = 3. Zero records still give one page.
            pageCount = (viewModels.Count) > 25 ? (int)Math.Ceiling((double)viewModels.Count / 25) : 1;

            // FileMode.Create replaces any existing file; FileShare.Read lets other processes read
            // it while it is being written.
            using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                // The writer and its page event must be attached before doc.Open so they apply
                // from the first page. Setup must run between Open and Close, because closing the
                // document is what finishes writing the PDF into the stream.
                PdfWriter writer = PdfWriter.GetInstance(doc, fs);
                writer.PageEvent = new PresunPdfEvents(rusenie);
                doc.Open();
                Setup(writer.DirectContent);
                doc.Close();
                writer.Close();
            }
        }

        /// <summary>
        /// Repeats the whole form once per page: supplier, intermediary and receiver blocks drawn
        /// on the direct content, then a spacer and the records table added through the document
        /// flow.
        /// </summary>
        private void Setup(PdfContentByte cb)
        {
            for (int iPage = 0; iPage < pageCount; iPage++)
            {
                // The registration number is split into one character per cell, so Cislo needs at
                // least six characters, and only the first six are shown.
                string dodavatelReg = dodavatel.Cislo;
                PdfPTable pdfTableRegDodavatel = new PdfPTable(6);
                pdfTableRegDodavatel.TotalWidth = 210.5f;

                for (int i = 0; i < 6; i++)
                {
                    pdfTableRegDodavatel.AddCell(new PdfPCell
                    {
                        Phrase = new Phrase(dodavatelReg[i].ToString(), dataFont),
                        HorizontalAlignment = Element.ALIGN_CENTER,
                        PaddingBottom = 3
                    });
                }

                // WriteSelectedRows places rows on the direct content using an absolute total
                // width, so the width is fixed at 140 points before the call.
                pdfTableRegDodavatel.TotalWidth = 140;

                //Tabluka dodavatela - cislo
                pdfTableRegDodavatel.WriteSelectedRows(0, -1, 30, 770, cb);

                // Coordinates are in points from the page's bottom-left corner; on an A4 page, 842
                // points high, y 800 is near the top. The supplier block sits at the left, the
                // intermediary at x 400, and the receiver below the supplier from y 675.
                ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase("Chov, odkiaľ sa zvieratá premiestňujú", headerFont), 30, 800, 0);
                ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase("Registračné číslo chovu:", riadokFont), 30, 785, 0);
                ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase("Podpis:", riadokFont), 250, 785, 0);
                ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase("Dátum:", riadokFont), 250, 735, 0);
                ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase("Názov a adresa chovu:", riadokFont), 30, 715, 0);

                //Nazov dodavatela
                ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase(dodavatel.Nazov, dataFont), 150, 715, 0);

                //Adresa dodavatela
                if (dodavatel.Adresa != null)
                {
                    // Printed as street, house number, then municipality.
                    ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase($"{dodavatel.Adresa.Ulica} {dodavatel.Adresa.Cislo_Ulice}, {dodavatel.Adresa.Obec}", dataFont), 150, 690, 0);
                }

                PdfPTable pdfTableRegSprost = new PdfPTable(6);
                pdfTableRegSprost.TotalWidth = 210.5f;
                // Headings in the right column are centred on x 482.5, and its field labels start
                // at x 400.
                ColumnText.ShowTextAligned(cb, Element.ALIGN_CENTER, new Phrase("Sprostredkovateľ/Obchodník", headerFont), 482.5f, 800, 0);
                ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase("Registračné číslo chovu:", riadokFont), 400, 785, 0);
                ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase("Názov a adresa chovu:", riadokFont), 400, 740, 0);
                ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase($"Dátum:", riadokFont), 400, 690, 0);
                ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase("Podpis:", riadokFont), 400, 650, 0);
                ColumnText.ShowTextAligned(cb, Element.ALIGN_CENTER, new Phrase("Rušenie omylom", headerFont), 482.5f, 600, 0);
                ColumnText.ShowTextAligned(cb, Element.ALIGN_CENTER, new Phrase("nahláseného premiestnenia", headerFont), 482.5f, 590, 0);

                // When there is an intermediary, its first six registration characters fill the
                // boxes. Without one, each box gets a line break, so the empty boxes keep their
                // height.
                if (sprostredkovatel != null)
                {
                    for (int i = 0; i < 6; i++)
                    {
                        pdfTableRegSprost.AddCell(new PdfPCell
                        {
                            Phrase = new Phrase(sprostredkovatel.Cislo[i].ToString(), dataFont),
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            PaddingBottom = 3
                        });
                    }

                    //Nazov Sprostredkovatela
                    ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase(sprostredkovatel.Nazov, dataFont), 400, 725, 0);

                    //Adresa sprostredkovatela - Obec, Cislo ulice
                    if (sprostredkovatel.Adresa != null)
                    {
                        // Unlike the other two parties, the intermediary's address is printed as
                        // municipality then house number, with no street.
                        ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase($"{sprostredkovatel.Adresa.Obec}, {sprostredkovatel.Adresa.Cislo_Ulice}", dataFont), 400, 705, 0);
                    }

                    ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase(string.Empty, dataFont), 610, 370, 0);
                }
                else
                {
                    for (int i = 0; i < 6; i++)
                    {
                        pdfTableRegSprost.AddCell(new PdfPCell
                        {
                            Phrase = new Phrase("\n", dataFont),
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            PaddingBottom = 3
                        });
                    }
                }

                pdfTableRegSprost.TotalWidth = 140;

                //Sprostredkovatel - cislo
                pdfTableRegSprost.WriteSelectedRows(0, -1, 400, 770, cb);

                PdfPTable pdfTableRegOdberatel = new PdfPTable(6);
                pdfTableRegOdberatel.TotalWidth = 210.5f;

                // The receiver's Cislo needs the same minimum of six characters as the supplier's.
                string odberatelReg = odberatel.Cislo;
                for (int i = 0; i < 6; i++)
                {
                    pdfTableRegOdberatel.AddCell(new PdfPCell
                    {
                        Phrase = new Phrase(odberatelReg[i].ToString(), dataFont),
                        HorizontalAlignment = Element.ALIGN_CENTER,
                        PaddingBottom = 3
                    });
                }

                pdfTableRegOdberatel.TotalWidth = 140;

                //Tabluka odberatela - cislo
                pdfTableRegOdberatel.WriteSelectedRows(0, -1, 30, 645, cb);

                ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase("Chov, kam sa zvieratá premiestňujú", headerFont), 30, 675, 0);
                ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase("Registračné číslo chovu:", riadokFont), 30, 660, 0);
                ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase("Podpis:", riadokFont), 250, 660, 0);
                ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase("Dátum:", riadokFont), 250, 610, 0);
                ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase("Názov a adresa chovu:", riadokFont), 30, 590, 0);

                //Nazov Odberatela
                ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase(odberatel.Nazov, dataFont), 150, 590, 0);

                //Adresa odberatela
                if (odberatel.Adresa != null)
                {
                    ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase($"{odberatel.Adresa.Ulica} {odberatel.Adresa.Cislo_Ulice}, {odberatel.Adresa.Obec}", dataFont), 150, 565, 0);
                }

                // Text drawn on the direct content does not move the document's flow position, so
                // this blank paragraph with 255 points of spacing pushes the records table below
                // the party blocks.
                doc.Add(new Paragraph(" ") { SpacingAfter = 255 });

                // Column layout: 0 holds the row label, 1–6 the date digits, 7–13 the count
                // digits, 14 Druh, 15 Kategoria, 16–17 Charakter and 18 notes. The widths are
                // relative: eighteen narrow columns of 20.55 and one of 185, scaled to the full
                // width.
                PdfPTable pdfTableRecords = new PdfPTable(19);
                float[] columnWidths = new float[] { 20.55f, 20.55f, 20.55f, 20.55f, 20.55f, 20.55f, 20.55f, 20.55f, 20.55f, 20.55f, 20.55f, 20.55f, 20.55f, 20.55f, 20.55f, 20.55f, 20.55f, 20.55f, 185 };
                pdfTableRecords.WidthPercentage = 100;
                pdfTableRecords.SetWidths(columnWidths);

                var font = new Font(headerFont.BaseFont, 8);

                // Header rows are raw PdfPRow arrays with one slot per column. A cell at index k
                // with Colspan n covers slots k through k+n-1, so after the six-column date cell
                // at index 1 the next cell sits at index 7.
                PdfPCell[] cellsRow1 = new PdfPCell[19];
                cellsRow1.ForEach<PdfPCell>(x => x = new PdfPCell { Border = 0 });
                cellsRow1[0] = new PdfPCell(new Phrase("Riadok", font))
                {
                    Rowspan = 3,
                    Rotation = 90,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    VerticalAlignment = Element.ALIGN_MIDDLE
                };
                cellsRow1[1] = new PdfPCell(new Phrase("Dátum premiestnenia", font))
                {
                    Rowspan = 2,
                    Colspan = 6,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    VerticalAlignment = Element.ALIGN_MIDDLE
                };
                cellsRow1[7] = new PdfPCell(new Phrase("Počet kusov hydiny a bežcov", font))
                {
                    Rowspan = 3,
                    Colspan = 7,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    VerticalAlignment = Element.ALIGN_MIDDLE
                };
                cellsRow1[14] = new PdfPCell(new Phrase("Druh a kategória * ", font))
                {
                    Colspan = 4,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                };
                cellsRow1[18] = new PdfPCell(new Phrase("Poznámky chovateľa", font))
                {
                    Rowspan = 3,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    VerticalAlignment = Element.ALIGN_MIDDLE
                };

                // Rows are appended directly, so the four header rows take indices 0–3 and the
                // first data row takes index 4, which SetBorderColours depends on.
                pdfTableRecords.Rows.Add(new PdfPRow(cellsRow1));

                PdfPCell[] cellsRow2 = new PdfPCell[19];
                cellsRow2.ForEach<PdfPCell>(x => x = new PdfPCell { Border = 0 });
                // This row only adds cells under the "Druh a kategória" heading; the other columns
                // are still covered by the rowspans from row 1.
                cellsRow2[14] = new PdfPCell
                {
                    Phrase = new Phrase("Druh", font),
                    Rowspan = 2,
                    Rotation = 90,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    VerticalAlignment = Element.ALIGN_MIDDLE
                };
                cellsRow2[15] = new PdfPCell
                {
                    Phrase = new Phrase("Kategória", font),
                    Rowspan = 2,
                    Rotation = 90,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    VerticalAlignment = Element.ALIGN_MIDDLE
                };
                cellsRow2[16] = new PdfPCell
                {
                    Phrase = new Phrase("Charakter\nchovu", font),
                    Rowspan = 2,
                    Colspan = 2,
                    Rotation = 90,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    VerticalAlignment = Element.ALIGN_MIDDLE
                };
                pdfTableRecords.Rows.Add(new PdfPRow(cellsRow2));

                PdfPCell[] cellsRow3 = new PdfPCell[19];
                cellsRow3.ForEach<PdfPCell>(x => x = new PdfPCell { Border = 0 });
                // Day, month and year each span two columns, matching the two digits per part that
                // the data rows write into columns 1–6.
                cellsRow3[1] = new PdfPCell
                {
                    Phrase = new Phrase("deň", font),
                    Colspan = 2,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    VerticalAlignment = Element.ALIGN_MIDDLE
                };
                cellsRow3[3] = new PdfPCell
                {
                    Phrase = new Phrase("mesiac", font),
                    Colspan = 2,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    VerticalAlignment = Element.ALIGN_MIDDLE
                };
                cellsRow3[5] = new PdfPCell
                {
                    Phrase = new Phrase("rok", font),
                    Colspan = 2,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    VerticalAlignment = Element.ALIGN_MIDDLE
                };
                pdfTableRecords.Rows.Add(new PdfPRow(cellsRow3));

                PdfPCell[] cellsRow4 = new PdfPCell[19];
                cellsRow4.ForEach<PdfPCell>(x => x = new PdfPCell { Border = 0 });
                // This row labels the column groups A–F, and its spans mirror the data layout so
                // each letter sits over its group.
                cellsRow4[0] = new PdfPCell
                {
                    Phrase = new Phrase("A", font),
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    VerticalAlignment = Element.ALIGN_MIDDLE
                };
                cellsRow4[1] = new PdfPCell
                {
                    Phrase = new Phrase("B", font),
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    VerticalAlignment = Element.ALIGN_MIDDLE,
                    Colspan = 6
                };
                cellsRow4[7] = new PdfPCell
                {
                    Phrase = new Phrase("C", font),
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    VerticalAlignment = Element.ALIGN_MIDDLE,
                    Colspan = 7
                };
                cellsRow4[14] = new PdfPCell
                {
                    Phrase = new Phrase("D", font),
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    VerticalAlignment = Element.ALIGN_MIDDLE
                };
                cellsRow4[15] = new PdfPCell
                {
                    Phrase = new Phrase("E", font),
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    VerticalAlignment = Element.ALIGN_MIDDLE
                };
                cellsRow4[16] = new PdfPCell
                {
                    Phrase = new Phrase("F", font),
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    VerticalAlignment = Element.ALIGN_MIDDLE,
                    Colspan = 2
                };
                cellsRow4[18] = new PdfPCell();
                pdfTableRecords.Rows.Add(new PdfPRow(cellsRow4));

                // Page iPage shows movements iPage*25 to iPage*25+24, so page index 2 starts at item 50.
                // recordsCounts was built in the same order, so the same offset indexes it below.
                var vmRange = viewModels.GetMaxPossibleRange(iPage * 25, 25);
                // Each data row gets a fresh array from GetRowCells; the variable itself is only
                // reused.
                PdfPCell[] recordRowCells = null;
                for (int i = 0; i < vmRange.Count; i++)
                {
                    PresunViewModel vm = vmRange[i];

                    recordRowCells = GetRowCells();

                    // "ddMMyy" always gives six characters. The loop copies characters 0–1, 2–3
                    // and 4–5 into columns 1–2, 3–4 and 5–6.
                    string datum = vm.Register.Datum.ToString("ddMMyy");

                    for (int c = 0; c < 2; c++)
                    {
                        recordRowCells[c + 1].Phrase = new Phrase(datum[c].ToString(), dataFont);
                        recordRowCells[c + 3].Phrase = new Phrase(datum[c + 2].ToString(), dataFont);
                        recordRowCells[c + 5].Phrase = new Phrase(datum[c + 4].ToString(), dataFont);
                    }

                    string recordCountStr = recordsCounts[(iPage * 25) + i].ToString();
                    // The count is right-aligned in columns 7–13 by starting at 14 minus its
                    // length. For example, 123 starts at 11 and fills columns 11, 12 and 13,
                    // leaving 7–10 blank. Counts of up to seven characters stay inside the count
                    // columns.
                    int recordIndexCounter = 14 - recordCountStr.Length;
                    for (int c = 0; c < recordCountStr.Length; c++)
                    {
                        recordRowCells[recordIndexCounter + c].Phrase = new Phrase(recordCountStr[c].ToString(), dataFont);
                    }

                    // Each of Druh and Kategoria is printed whole into a single narrow cell.
                    recordRowCells[14].Phrase = new Phrase(vm.Register.Druh.ToString(), dataFont);
                    recordRowCells[15].Phrase = new Phrase(vm.Register.Kategoria.ToString(), dataFont);

                    // Only the first two characters of Charakter's string form are printed, one
                    // each in columns 16 and 17, so that string needs at least two characters.
                    for (int c = 0; c < 2; c++)
                    {
                        recordRowCells[16 + c].Phrase = new Phrase(vm.Register.Charakter.ToString()[c].ToString(), dataFont);
                    }

                    // AddRow also advances rowCounter, so the next GetRowCells labels the
                    // following row.
                    AddRow(recordRowCells, ref pdfTableRecords);
                }

                // Pads the page to 25 data rows. With 7 records, rowCounter is 8 here, and 18
                // blank rows labelled 8 to 25 follow. A full page leaves rowCounter at 26 and adds
                // no padding.
                while (rowCounter < 26)
                {
                    recordRowCells = GetRowCells();

                    AddRow(recordRowCells, ref pdfTableRecords);
                }

                // Borders are styled only after all rows exist, because the last row gets its own
                // bottom rule.
                SetBorderColours(ref pdfTableRecords);

                doc.Add(pdfTableRecords);

                // No page break follows the last page, so the document does not end with a blank
                // page. The counter is reset here, not at the top of the loop, so the first page
                // uses the field's initial value of 1.
                if (iPage + 1 < pageCount)
                {
                    doc.NewPage();
                    rowCounter = 1;
                }
            }
        }

        /// <summary>
        /// Builds one 19-cell row and writes the current rowCounter into column 0. It does not
        /// advance the counter, so each call must be paired with exactly one AddRow.
        /// </summary>
        private PdfPCell[] GetRowCells()
        {
            PdfPCell[] recordRowCells = new PdfPCell[19];
            recordRowCells.ForEach<PdfPCell>(x => x = new PdfPCell
            {
                Phrase = new Phrase(" "),
                HorizontalAlignment = Element.ALIGN_CENTER,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                BorderColor = BaseColor.Gray,
                UseVariableBorders = true
            });

            AddRiadok(rowCounter, ref recordRowCells);

            return recordRowCells;
        }

        /// <summary>
        /// The row label uses the 10-point riadokFont, while the values in the data cells use the
        /// 14-point dataFont.
        /// </summary>
        private void AddRiadok(int rowIndex, ref PdfPCell[] recordRowCells)
        {
            recordRowCells[0].Phrase = new Phrase(rowIndex.ToString(), riadokFont);
        }

        /// <summary>
        /// Appends the row to the table and advances rowCounter by one; every data row and padding
        /// row passes through here.
        /// </summary>
        private void AddRow(PdfPCell[] cells, ref PdfPTable mainTable)
        {
            mainTable.Rows.Add(new PdfPRow(cells));

            rowCounter += 1;
        }

        /// <summary>
        /// Index 4, the first data row, gets a 1-point black top rule that separates it from the
        /// header, and the last row gets a 1-point black bottom rule. From index 4 on, the outer
        /// left and right edges are 1 point wide. In every row, the edges of the column groups
        /// (label, date, count, kind through character, notes) are coloured black, while the inner
        /// dividers keep their own colour.
        /// </summary>
        private void SetBorderColours(ref PdfPTable table)
        {
            for (int i = 0; i < table.Rows.Count; i++)
            {
                PdfPCell[] cells = table.Rows[i].GetCells();
                if (i == 4)
                {
                    for (int j = 0; j < cells.Length; j++)
                    {
                        cells[j].BorderColorTop = BaseColor.Black;
                        cells[j].BorderWidthTop = 1;
                    }
                }
                else if (i + 1 == table.Rows.Count)
                {
                    for (int j = 0; j < cells.Length; j++)
                    {
                        cells[j].BorderColorBottom = BaseColor.Black;
                        cells[j].BorderWidthBottom = 1;
                    }
                }

                // Header rows 0–3 keep their default outer edge widths; only the data rows get the
                // widened frame.
                if (i >= 4)
                {
                    cells[0].BorderWidthLeft = 1;
                    cells[18].BorderWidthRight = 1;
                }

                cells[0].BorderColorLeft = BaseColor.Black;
                cells[0].BorderColorRight = BaseColor.Black;

                cells[1].BorderColorLeft = BaseColor.Black;
                cells[6].BorderColorRight = BaseColor.Black;

                cells[7].BorderColorLeft = BaseColor.Black;
                cells[13].BorderColorRight = BaseColor.Black;

                cells[14].BorderColorLeft = BaseColor.Black;
                cells[17].BorderColorRight = BaseColor.Black;


                cells[18].BorderColorLeft = BaseColor.Black;
                cells[18].BorderColorRight = BaseColor.Black;

            }
        }
    }
}
