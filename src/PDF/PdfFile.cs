/*
 * Holds the target file and an iText Document for derived PDF generators. The page defaults to
 * landscape A4, with 20-point margins on every side.
 */
using iTextSharp.text;
using System.IO;
using iTextSharp.text.pdf;

namespace WeldeTia.PDF
{
    public abstract class PdfFile
    {
        protected FileInfo file;
        protected Document doc;

        public FileInfo File => file;

        public PdfFile(string filePath) : this(filePath, PageSize.A4.Rotate())
        {
        }
        public PdfFile(string filePath, iTextSharp.text.Rectangle pageSize)
        {
            file = new FileInfo(filePath);
            doc = new Document(pageSize, 20, 20, 20, 20);
        }
    }
}
