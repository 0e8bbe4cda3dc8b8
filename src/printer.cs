/*
 * Turns report data into printable rows and lays them out on A4 pages with PDFsharp, either into a
 * PdfDocument saved as a file or onto printer graphics raised by a PrintDocument. DataTable values
 * become text in pretvoriTablicuUString, then rows of pisistring cells whose widths are
 * percentages of the usable page width in kreirajStavkeZaIspis and kreirajZaglavljeIzvjestaja, and
 * IspisiA4 prints them; posaljiTablicuNaIspis chains all three. pd_PrintPage draws one page:
 * header, title, column headings, rows until the page is full, then trailing rows, and reports
 * whether another page follows. The static flags PrintajPDF and PrintDialog choose the output
 * path, and the static options field po carries row and page progress from one page to the next,
 * so every page of a copy reads and updates the same state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Data;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using System.Linq;
using PdfSharp;
using System.Windows.Forms;


namespace Uvijek
    {
    public class printer
        {
        /// <summary>
        /// When true, pages are drawn into a PdfDocument that is saved and opened, only one copy is
        /// made and pd_PrintPage calls itself once per page; when false, a PrintDocument sends the
        /// pages to a printer.
        /// </summary>
        public static bool PrintajPDF;
        /// <summary>
        /// When true, IspisiA4 shows a printer dialog first and uses its settings; cancelling it
        /// skips all output. The field shares its name with the Windows Forms dialog type, which is
        /// why that type is written fully qualified.
        /// </summary>
        public static bool PrintDialog;

        /// <summary>
        /// One cell of a printed row; a row is a pisistring[] and a document is a pisistring[][].
        /// duzina is a percentage of the usable page width, velicinaFonta 0 and font "" mean the
        /// row's base font, and uDrugiRed wraps the text over several lines instead of shortening
        /// it with "..".
        /// </summary>
        public struct pisistring
            {
            public string tekst;
            public string font;
            public int duzina;
            public bool desno;
            public bool bold;
            public bool podcrtano;
            public bool pozadina;
            public bool uDrugiRed;
            public float velicinaFonta;

            /// <summary>
            /// The defaults give a single left-aligned cell spanning the whole usable width in the
            /// base font.
            /// </summary>
            public pisistring(string _tekst, int _duzina = 100, bool _desno = false, bool _bold = false, bool _podcrtano = false, float _velicinafonta = 0f, bool _pozadina = false, bool _uDrugiRed = false, string _font = "")
                {
                tekst = _tekst;
                duzina = _duzina;
                desno = _desno;
                bold = _bold;
                podcrtano = _podcrtano;
                velicinaFonta = _velicinafonta;
                pozadina = _pozadina;
                uDrugiRed = _uDrugiRed;
                font = _font;
                }
            }

        /// <summary>
        /// Layout settings plus the progress of a print job: redniBroj is the index of the next row
        /// in stringZaPrintanje1, brojStranice is the page number drawn on the page, and
        /// hasMorePages tells the caller whether another page follows. Being a struct, it is passed
        /// by copy, so pd_PrintPage must return it for progress to survive.
        /// </summary>
        public struct printerOpcije
            {
            public XGraphics gfx;
            public XFont printFont;
            public PdfSharp.Pdf.PdfDocument documentPDF;
            public PdfSharp.Pdf.PdfPage pagePDF;
            public double velicinaFonta;
            public double lijevaMargina;
            public double gornjaMargina;
            public XPdfFontOptions pdfFontOptions;
            public string font;
            public string naslov;
            public string naslovDodatni;
            public bool landscape;
            public bool zaglavljeRacun;
            public bool hasMorePages;
            public bool zaglavljeDokumenta;
            public int brojStranice;
            public int redniBroj;
            /// <summary>
            /// Main rows; pd_PrintPage replaces this with tekstposlije once it prints the trailing
            /// rows, after which redniBroj indexes that array.
            /// </summary>
            public pisistring[][] stringZaPrintanje1;
            public pisistring[][] tekstposlije;
            public pisistring[][] zaglavlje;
            }
        /// <summary>
        /// Holds the options between PrintPage events; IspisiA4 sets a fresh value for each copy
        /// and pd_PrintPage1 writes back the updated copy after each page.
        /// </summary>
        static printerOpcije po;

       
        /// <summary>
        /// Returns the path of a fixed folder on the desktop with a trailing backslash, creating
        /// the folder first if it does not exist; the backslash separators are written into the
        /// path as literals.
        /// </summary>
        public static string folderZaDatoteku()
            {
            if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\Eureka-pdf_dokumenti"))
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\Eureka-pdf_dokumenti");
            return Environment.GetFolderPath(Environment.SpecialFolder.Desktop)+"\\Eureka-pdf_dokumenti\\";
            }

        /// <summary>
        /// Appends the company name, street with house number, postcode with municipality, OIB and,
        /// only when set, the contact line, each passed through AppUtilities.sredina with 40, then
        /// a blank line, and returns the same list it was given.
        /// </summary>
        public static List<string> logoMaliprinterLinux(List<String> pisistring)
            {
            pisistring.Add(AppUtilities.sredina(Postavke.vratiPostavku("Opci", "naziv"), 40));
            pisistring.Add(AppUtilities.sredina(Postavke.vratiPostavku("Opci", "ulica") + " " + Postavke.vratiPostavku("Opci", "kucnibroj") + Postavke.vratiPostavku("Opci", "dodatakkucnombroju"), 40));
            pisistring.Add(AppUtilities.sredina(Postavke.vratiPostavku("Opci", "brojposte") + " " + Postavke.vratiPostavku("Opci", "opcina"), 40));
            pisistring.Add(AppUtilities.sredina("OIB: " + Postavke.vratiPostavku("Opci", "OIB"), 40));
            if (Postavke.vratiPostavku("Opci", "kontakt") != "")
                {
                pisistring.Add((AppUtilities.sredina(Postavke.vratiPostavku("Opci", "kontakt"), 40)));
                }
            pisistring.Add(" ");
            return pisistring;
            }

        /// <summary>
        /// Appends the text as a one-cell, full-width row to the given list and returns that list,
        /// so calls can be chained as lista = pisi(..., lista).
        /// </summary>
        public static List<pisistring[]> pisi(string tekst, List<pisistring[]> lista, bool uListu = false)
            {
            lista.Add(new pisistring[] { new pisistring(tekst) }.ToArray());

            return lista;
            }
            
        /// <summary>
        /// Builds a receipt header as one-cell rows: three blank rows, name, address, OIB, optional
        /// contact and a row of 40 dashes. That last row starts with "----", so pd_PrintPage treats
        /// it as a separator, not as text.
        /// </summary>
        public static List<pisistring[]> logoMaliprinter(List<pisistring[]> lista)
            {
            lista = pisi("",lista);
            lista = pisi("", lista);
            lista = pisi("", lista);
            lista = pisi(Postavke.vratiPostavku("Opci", "naziv"), lista);
            string rez = "";
            // Only when logotipnapocetku is "false" is the "rezanje" entry returned by
            // sekvence.vrati for the printer's sequence setting put in front of the address row;
            // otherwise rez stays empty.
            if (Postavke.vratiPostavku("Opci", "logotipnapocetku") == "false") rez = sekvence.vrati(Postavke.vratiPostavku("Printer", "sekvencepos"),"rezanje");

            lista = pisi(rez+Postavke.vratiPostavku("Opci", "brojposte") + " " + Postavke.vratiPostavku("Opci", "opcina") + ", " + Postavke.vratiPostavku("Opci", "ulica") + " " + Postavke.vratiPostavku("Opci", "kucnibroj") + Postavke.vratiPostavku("Opci", "dodatakkucnombroju"), lista);
            lista = pisi("OIB: " + Postavke.vratiPostavku("Opci", "OIB"),lista);
            if (Postavke.vratiPostavku("Opci", "kontakt") != "")
                {
                lista = pisi(Postavke.vratiPostavku("Opci", "kontakt"), lista);
                }
         
            lista = pisi(new string('-',40), lista);
            return lista;
            }

        /// <summary>
        /// Returns two lines split by "\n": the company line, then the schema description between
        /// "&gt;&gt;" and "&lt;&lt;" (just "&gt;&gt;&lt;&lt;" when IMESHEME is null). pd_PrintPage
        /// draws each half on its own line. With Baze.postavkeLokalno set, the values come from
        /// vratiPostavkuLokalno instead.
        /// </summary>
        public static string zaglavljeStranice()
            {
            if (!Baze.postavkeLokalno)
                return Postavke.vratiPostavku("Opci", "naziv") + ", " + Postavke.vratiPostavku("Opci", "brojposte") + " " + Postavke.vratiPostavku("Opci", "opcina") + ", " + Postavke.vratiPostavku("Opci", "ulica") + " " + Postavke.vratiPostavku("Opci", "kucnibroj") + Postavke.vratiPostavku("Opci", "dodatakkucnombroju") + ", OIB: " + Postavke.vratiPostavku("Opci", "OIB")+"\n>>"+(Baze.IMESHEME!=null?Baze.vratiOpisSheme(Baze.IMEBAZE, Baze.IMESHEME).Trim():"")+"<<";
            else
                return Postavke.vratiPostavkuLokalno("naziv") + ", " + Postavke.vratiPostavkuLokalno("brojposte") + " " + Postavke.vratiPostavkuLokalno("opcina") + ", " + Postavke.vratiPostavkuLokalno("ulica") + " " + Postavke.vratiPostavkuLokalno("kucnibroj") + Postavke.vratiPostavkuLokalno("dodatakkucnombroju") + ", OIB: " + Postavke.vratiPostavkuLokalno("OIB")+"\n>>"+(Baze.IMESHEME!=null?Baze.vratiOpisSheme(Baze.IMEBAZE, Baze.IMESHEME).Trim():"")+"<<";
            }

        public static DataTable oznaciSirokeKolone(DataTable tablica)
            {
            //ako je neki od sadržaja tablice u koloni dugačak više od 100 znakova, tada se ta kolona označava znakovima '--' na početku i ispisuje se u drugom redu
            foreach (DataColumn kolona in tablica.Columns)
                {
                // Only the first row is measured, so longer text in later rows does not mark a
                // column, and a table with no rows throws here. The rename is made in place on the
                // caller's table; the "--" prefix makes izracunajSirinu and the heading builder
                // skip the column and makes kreirajStavkeZaIspis print it as a separate "name:
                // value" row.
                if (tablica.Rows[0][kolona.ColumnName].ToString().Length > 100)
                    {
                    kolona.ColumnName = "--" + kolona.ColumnName;
                    }
                }
            return tablica;
            }

        public static DataTable pretvoriTablicuUString(DataTable tablica, int decKOL,int decPC)
            {
            // Clone copies the columns but no rows; switching every column to string is allowed
            // because the copy is still empty, and rows are added only afterwards.
            DataTable tablicaStringova = tablica.Clone();
            for (int a = 0; a < tablicaStringova.Columns.Count; a++) tablicaStringova.Columns[a].DataType = typeof(string);

            if (tablica.Rows.Count > 0)
                {
                foreach (DataRow red in tablica.Rows)
                    {
                    DataRow r = tablicaStringova.NewRow();
                    foreach (DataColumn column in tablicaStringova.Columns)
                        {

                        // Each value is converted by its runtime type, so a DBNull falls through
                        // to the last branch and becomes its ToString text. A "Broj dokum" column
                        // is only special when its value is not a decimal, date or integer.
                        if (red[column.ColumnName].GetType() == typeof(decimal))
                            {
                            // Prefix tests are case sensitive and run in order: e.g. a decimal in
                            // "Ulaz" with decKOL 3 goes to prikBrojTocka with 20 and 3, while
                            // "ulaz" in lower case falls to the last branch with 20 and 2.
                            if ((column.ColumnName.StartsWith("Ulaz")) ||
                                (column.ColumnName.StartsWith("Izl")) ||
                                (column.ColumnName.StartsWith("Količina")) ||
                                (column.ColumnName.StartsWith("Popis")))
                                {
                                r[column] = Tekst.prikBrojTocka((Decimal)red[column.ColumnName], 20, decKOL);
                                }
                            else if (column.ColumnName.StartsWith("%"))
                                {
                                r[column] = Tekst.prikBrojTocka((Decimal)red[column.ColumnName], 14, 2);
                                }
                            else if (column.ColumnName.StartsWith("Naknada"))
                                {
                                r[column] = Tekst.prikBrojTocka((Decimal)red[column.ColumnName], 8, 2);
                                }
                            else if ((column.ColumnName.StartsWith("MPC")) || (column.ColumnName.StartsWith("VPC")))
                                {
                                // MPC and VPC columns use decPC decimals; any other decimal column
                                // uses 2.
                                r[column] = Tekst.prikBrojTocka((Decimal)red[column.ColumnName], 14, decPC);
                                }
                            else
                                r[column] = Tekst.prikBrojTocka(Convert.ToDecimal(red[column.ColumnName]), 20, 2);
                            }
                        else if (red[column.ColumnName].GetType() == typeof(DateTime))
                           {
                            // Dates become the short date text of the current culture, passed to
                            // vratiTekst with 20.
                            r[column] = Tekst.vratiTekst(((DateTime)red[column.ColumnName]).ToShortDateString(), 20, false);
                            }
                        else if (red[column.ColumnName].GetType() == typeof(Int32))
                            r[column] = Tekst.prikBrojTocka((Int32)red[column.ColumnName], 8, 0);
                        else if (red[column.ColumnName].GetType() == typeof(Int64))
                            r[column] = Tekst.prikBrojTocka((Int64)red[column.ColumnName], 8, 0);
                        else if (column.ColumnName.StartsWith("Broj dokum"))
                            {
                                // Document number text is trimmed, passed to vratiTekst with 15
                                // and followed by two spaces.
                                r[column]=Tekst.vratiTekst(red[column.ColumnName].ToString().Trim(), 15, false)+"  ";
                            }
                        else
                            r[column] = red[column.ColumnName].ToString();
                        }
                    // Without source rows the result still has the full string schema but no rows.
                    tablicaStringova.Rows.Add(r);
                    }
                }
            return tablicaStringova;
            }


        /// <summary>
        /// Builds one heading cell per column not starting with "__" or "--", width = its first-row
        /// text length * 100 / sum of those lengths. For lengths 5 and 15 the widths are 25 and 75;
        /// integer division can leave the total under 100. naziviDesno is compared against
        /// lowercased, trimmed names, so entries must be lowercase. The table needs at least one
        /// row, and if every measured length is 0 the division by the sum throws.
        /// </summary>
        public static List<pisistring> kreirajZaglavljeIzvjestaja(DataTable tablica, string[] naziviDesno,bool mozeUDrugiRed=false,float velicinaFonta=0)
            {
            if (naziviDesno == null) naziviDesno = new string[0];
            List<pisistring> zaglavlje = new List<pisistring>();
            int red = 0;
            // The width list holds one entry per visible column in column order, so red advances
            // in step with the same filter used below.
            List<int> sirine=izracunajSirinu(tablica);
            
            foreach (DataColumn kolona in tablica.Rows[0].Table.Columns)
                {
                if (!kolona.ColumnName.StartsWith("__") & !kolona.ColumnName.StartsWith("--"))
                    {
                    bool desno = naziviDesno.Contains(kolona.ColumnName.ToLower().Trim());
                    zaglavlje.Add(new pisistring(kolona.ColumnName.Trim() + "  ", (sirine[red++] * 100) / sirine.Sum(), desno, false, false,velicinaFonta,false,mozeUDrugiRed));
                    }
                }

            return zaglavlje;
            }

        /// <summary>
        /// Returns the first-row text length of each column not starting with "__" or "--", in
        /// column order; these lengths set the proportions of headings, data rows and the totals
        /// row.
        /// </summary>
        public static List<int> izracunajSirinu(DataTable tablica)
            {
            List<int> sirina = new List<int>();
            foreach (DataColumn kolona in tablica.Rows[0].Table.Columns)
                {
                if (!kolona.ColumnName.StartsWith("__")&!kolona.ColumnName.StartsWith("--"))
                    {
                    sirina.Add(tablica.Rows[0][kolona.ColumnName].ToString().Length);
                    }
                }
            return sirina;
            }
       
        /// <summary>
        /// Appends one printed row per table row, then one full-width row per "--" column and an
        /// optional spacer, and returns the list. With zbrojiti, each listed column is summed into
        /// zadnjaStavka and printed after a "----" separator as a totals row. With samoZbroj only
        /// the first and last rows are printed, with a dotted row between them, while totals still
        /// cover all rows.
        /// </summary>
        public static List<pisistring[]> kreirajStavkeZaIspis(DataTable tablica,List<pisistring[]> _pisistring, int decKOL, int decNC,int decPC, string[] _desno,string[] zbrojiti = null,bool dodajprazanred=false,bool crteUPrazanRed=false,bool samoZbroj=false,float velicinaFonta=0)
            {
            if (_desno == null) _desno = new string[0];
            List<int> sirina=izracunajSirinu(tablica);
            // Stays an empty table when zbrojiti is null; otherwise it becomes a one-row copy of
            // the schema that accumulates totals.
            DataTable zadnjaStavka = new DataTable();
            float vf;
            //ako imamo zbrojene redove, tada kreiramo novu tablica samo sa naslovima i nuliranim kolonama
            if (zbrojiti != null)
                {
                zadnjaStavka = tablica.Clone();
                zadnjaStavka.Rows.Add();
                for (int a = 0; a < zadnjaStavka.Columns.Count - 1; a++)
                    {
                    if (zadnjaStavka.Columns[a].DataType == typeof(DateTime)) zadnjaStavka.Columns[a].DataType = typeof(string);
                    // Each column except the last is filled with as many spaces as the first row's
                    // value has characters, so unsummed columns print as blanks of matching width.
                    zadnjaStavka.Rows[0].SetField(a, new string(' ', tablica.Rows[0][a].ToString().Length));
                    }
                foreach (DataColumn kolona in zadnjaStavka.Columns)
                    {
                    // Summed columns start at 0; names are matched lowercased and trimmed, so
                    // zbrojiti entries must be lowercase.
                    if (zbrojiti.Contains(kolona.ColumnName.ToLower().Trim())) zadnjaStavka.Rows[0].SetField(kolona.ColumnName, 0);
                    }
                }
            vf = velicinaFonta;
            foreach (DataRow red in tablica.Rows)
                {
                // With samoZbroj only the rows at index 0 and the last index are laid out; IndexOf
                // searches the rows each time.
                if ((tablica.Rows.IndexOf(red) == 0 || tablica.Rows.IndexOf(red) == tablica.Rows.Count - 1) || !samoZbroj)
                    {

                    List<pisistring> _zaglavlje = new List<pisistring>();

                    foreach (DataColumn kolona in red.Table.Columns)
                        {
                        if (!kolona.ColumnName.StartsWith("__") & !kolona.ColumnName.StartsWith("--"))
                            {
                            bool desno = _desno.Contains(kolona.ColumnName.ToLower().Trim());
                            // Date columns print their short date text without a font override;
                            // the width still uses the length of the value's ToString text.
                            if (kolona.DataType == typeof(DateTime)) _zaglavlje.Add(new pisistring(((DateTime)red[kolona.ColumnName]).ToShortDateString().Trim(), (red[kolona.ColumnName].ToString().Length * 100) / sirina.Sum(), desno, false, false));
                            else
                                {
                                    // Columns starting "šifra" (but not "šifra o") print at 7,
                                    // "rb" at 9 and all others at velicinaFonta; vf is set again
                                    // for every column, so an override never carries over.
                                    if (kolona.ColumnName.ToLower().StartsWith("šifra") & !kolona.ColumnName.ToLower().StartsWith("šifra o")) vf = 7;
                                    else if (kolona.ColumnName.ToLower().StartsWith("rb")) vf = 9;
                                    else vf = velicinaFonta;
                                    bool uDrugiRed = false;
                                    // "naziv" columns wrap in ispisiRed instead of being cut by
                                    // skratiTekst.
                                    if (kolona.ColumnName.ToLower().StartsWith("naziv")) uDrugiRed = true;
                                    // The width uses this row's own value length over the first
                                    // row's total, e.g. a 20-character value with a first-row
                                    // total of 80 gets 25 percent.
                                    _zaglavlje.Add(new pisistring(red[kolona.ColumnName].ToString().Trim(), (red[kolona.ColumnName].ToString().Length * 100) / sirina.Sum(), desno, false, false, vf, false, uDrugiRed));
                                }
                            }
                        }
                    _pisistring.Add(_zaglavlje.ToArray());
                    bool crta = false;
                    foreach (DataColumn kolona in red.Table.Columns)
                        {
                        if (kolona.ColumnName.StartsWith("--"))
                            {
                            _zaglavlje = new List<pisistring>();
                            bool desno = _desno.Contains(kolona.ColumnName.ToLower().Trim());
                            crta = true;
                            // The "--" prefix is cut off with Substring(2) and the row is indented
                            // by four spaces, e.g. "--Opis" with "abc" prints "    Opis: abc".
                            _zaglavlje.Add(new pisistring("    " + kolona.ColumnName.ToString().Substring(2, kolona.ColumnName.Length - 2) + ": " + red[kolona.ColumnName].ToString().Trim(), 100, desno, false, false));
                            _pisistring.Add(_zaglavlje.ToArray());
                            }
                        }
                    // After a row that had "--" rows, or always with dodajprazanred, a spacer
                    // follows unless samoZbroj: 100 dashes, which pd_PrintPage draws as a
                    // separator, or two spaces, which print as an empty row.
                    if ((dodajprazanred|crta)&!samoZbroj)
                        if (crteUPrazanRed)
                            _pisistring.Add(new pisistring[] { new pisistring("".PadLeft(100, '-')) });
                        else
                            _pisistring.Add(new pisistring[] { new pisistring("  ") });
                    }



                // The dotted row starts with a space, so pd_PrintPage prints it as ordinary text
                // and not as a "...." separator.
                if (tablica.Rows.IndexOf(red) == 0 & samoZbroj) _pisistring.Add(new pisistring[] { new pisistring(" ...........................................................................................................................................................  ") });
                if (zbrojiti != null)
                    {
                    foreach (DataColumn kolona in zadnjaStavka.Columns)
                        {
                        if (zbrojiti.Contains(kolona.ColumnName.ToLower().Trim()))
                            zadnjaStavka.Rows[0].SetField(kolona.ColumnName, Math.Round(Tekst.stringUDecimal(zadnjaStavka.Rows[0][kolona.ColumnName].ToString()) + Tekst.stringUDecimal(red[kolona.ColumnName].ToString()), 2));
                        }
                    }
                    
                }
           
            //dodajemo redak zbrojeva
            _pisistring=pisi("----", _pisistring);
            if (zbrojiti != null )
                {
                    {
                    List<pisistring> zaglavlje = new List<pisistring>();
                    foreach (DataColumn kolona in zadnjaStavka.Columns)
                        {
                        if (zbrojiti.Contains(kolona.ColumnName.ToLower().Trim()))
                            {
                            // Decimals default to 2; exact lowercased names choose others:
                            // ulaz/izlaz/količina/stanje use decKOL, cijena/vpc/mpc use decPC and
                            // nabavnacijena uses decNC. The first row's value length is passed on
                            // to prikBroj.
                            int br=2;
                            if (new string[] { "ulaz", "izlaz", "količina", "stanje" }.Contains(kolona.ColumnName.Trim().ToLower())) br = decKOL;
                            if (new string[] { "cijena", "vpc", "mpc" }.Contains(kolona.ColumnName.Trim().ToLower())) br = decPC;
                            if (new string[] { "nabavnacijena" }.Contains(kolona.ColumnName.Trim().ToLower())) br = decNC;
                            zadnjaStavka.Rows[0].SetField(kolona.ColumnName, Tekst.prikBroj(Tekst.stringUDecimal(zadnjaStavka.Rows[0][kolona.ColumnName].ToString()),
                            tablica.Rows[0][kolona.ColumnName].ToString().Length, br));
                            }
                        }

                    foreach (DataColumn kolona in zadnjaStavka.Columns)
                        {
                        // As in the data rows, "__" and "--" columns are left out here.
                        if (!kolona.ColumnName.StartsWith("__") & !kolona.ColumnName.StartsWith("--"))
                            {
                            bool desno = _desno.Contains(kolona.ColumnName.ToLower().Trim());
                            // Each total's cell width comes from its own formatted text length
                            // over the first row's total, like the data rows.
                            zaglavlje.Add(new pisistring(zadnjaStavka.Rows[0][kolona.ColumnName].ToString().Trim(),
                                (zadnjaStavka.Rows[0][kolona.ColumnName].ToString().Length * 100) / sirina.Sum(), desno, false, false, velicinaFonta));
                            }
                        }
                    _pisistring.Add(zaglavlje.ToArray());
                    }
                }
            return _pisistring;
            }


        /// <summary>
        /// Returns text as is when it fits the width, "" for null, and otherwise the longest prefix
        /// (Length-3 characters down to 3) that fits with ".." appended. For "Abcdefgh" it tries
        /// "Abcde..", "Abcd.." and "Abc.."; if none fits, the loop ends at j = 2 and gives "Ab..".
        /// </summary>
        public static string skratiTekst(XGraphics gfx,XFont printFont,string tekst,double sirina)
            {
            if (tekst != null)
                {
                if (gfx.MeasureString(tekst, printFont).Width <= sirina) return tekst;
                else
                    {

                    int j = tekst.Length - 3;
                    for (; j > 2; j--)
                        {
                        if (gfx.MeasureString(tekst.Substring(0, j) + "..", printFont).Width <= sirina)
                            {
                            break;
                            }
                        }
                    // For a 4-character text the loop never runs and j starts at 1, so it is
                    // raised to 2; texts under 4 characters are returned whole.
                    if (j < 2) j = 2;
                    if (tekst.Length < 4) return tekst;
                    else
                        return tekst.Substring(0, j) + "..";
                    }
            } else  return "";

            }

        /// <summary>
        /// Draws one row left to right, moving x by each cell's share of the usable width plus
        /// dodaj points. Returns yPos plus the tallest cell font height, plus the largest extra
        /// height of a wrapped cell and 2 points per underlined cell. printFont is swapped per cell
        /// locally; the caller's font object is left as it was.
        /// </summary>
        public static double ispisiRed(XGraphics gfx, PdfPage pagePDF, XFont printFont, XPdfFontOptions pdfFontOptions, double lijevaMargina, pisistring[] stringZaPrintanje1, double yPos, int dodaj = 1)
            {
            string pfont = printFont.Name;
            XStringFormat format = new XStringFormat();
            double duzina = lijevaMargina;
            // The usable width removes the left margin on both sides, e.g. a 595-point page with a
            // 30-point margin leaves 535.
            double sirinaStranice = (double)pagePDF.Width - lijevaMargina * 2;
            double max = 0;
            double visina = 0;
            //za svaku rubriku šalje ih na ispis

            for (int b = 0; b < stringZaPrintanje1.Length; b++)
                { 
                double osnovnaVelicina = printFont.Size;
                double xsize;
                if (stringZaPrintanje1[b].velicinaFonta>0)
                    xsize = stringZaPrintanje1[b].velicinaFonta;
                else
                    xsize = osnovnaVelicina;

                string oldfont = pfont;
                if (stringZaPrintanje1[b].font != "") pfont = stringZaPrintanje1[b].font;
                // With 535 usable points a 20 percent cell is 107 points wide; the height is the
                // line height of the row's base font.
                XRect okvir = new XRect(duzina, yPos, ((stringZaPrintanje1[b].duzina) * sirinaStranice) / 100, gfx.MeasureString("", printFont).Height);
                if (stringZaPrintanje1[b].desno) format.Alignment = XStringAlignment.Far;
                else format.Alignment = XStringAlignment.Near;

                XFontStyle fstil = XFontStyle.Regular;

                if (stringZaPrintanje1[b].bold) fstil = fstil | XFontStyle.Bold;
                // A new font is built for each cell from its own name, size and bold flag;
                // underline is drawn separately below.
                printFont = new XFont(pfont, xsize, fstil, pdfFontOptions);

                if ((printFont.GetHeight()) > visina)
                    visina = printFont.GetHeight();

                if (stringZaPrintanje1[b].uDrugiRed)
                    {
                    
                    XTextFormatter formatter = new XTextFormatter(gfx);
                    // Estimated line count = ceiling(measured width of the text plus "." / box
                    // width) + number of "\n"-separated parts. E.g. 250 points of text in a
                    // 107-point box with no newline gives 3 + 1 = 4 lines, so with a 10-point line
                    // the extra height is 10 * 2 + 2 = 22; a count of 2 adds nothing.
                    int count = (int)(Math.Ceiling(gfx.MeasureString(stringZaPrintanje1[b].tekst + ".", printFont).Width / okvir.Width)) + stringZaPrintanje1[b].tekst.Split(new char[] { '\n' }).Length;
                    okvir.Height = printFont.GetHeight() * count;
                    double dodatnaVisina = printFont.GetHeight() * (count - 2);
                    if (count > 2) dodatnaVisina += 2;
                    if (dodatnaVisina > max) max = dodatnaVisina;
                    format.Alignment = XStringAlignment.Near;
                    if (stringZaPrintanje1[b].pozadina) gfx.DrawRectangle(XBrushes.Linen, okvir.X, okvir.Y, okvir.Width, okvir.Height);
                    formatter.DrawString(stringZaPrintanje1[b].tekst, printFont, Brushes.Black, okvir, format);

                    }
                else
                    {
                    // Cells that do not wrap are shortened by skratiTekst to the box width and get
                    // a one-line background.
                    if (stringZaPrintanje1[b].pozadina) gfx.DrawRectangle(XBrushes.Linen, okvir.X, okvir.Y, okvir.Width, printFont.Height);

                    gfx.DrawString(skratiTekst(gfx, printFont, stringZaPrintanje1[b].tekst, okvir.Width), printFont, Brushes.Black, okvir, format);
                    }
                if (stringZaPrintanje1[b].podcrtano)
                    {
                    // The line sits one line height under the cell top, lowered by max, the extra
                    // height of wrapped cells drawn before it in this row.
                    gfx.DrawLine(Pens.Black, okvir.X, okvir.Y + gfx.MeasureString("Z",printFont).Height + max, okvir.X + okvir.Width, okvir.Y + gfx.MeasureString("Z", printFont).Height + max);
                    visina += 2;
                    }


                duzina += dodaj + ((stringZaPrintanje1[b].duzina) * sirinaStranice) / 100;
                pfont = oldfont;
                // The base font is rebuilt in regular style after each cell so the next cell
                // starts from the row's own settings.
                printFont = new XFont(oldfont, osnovnaVelicina, XFontStyle.Regular, pdfFontOptions);
                }


            return yPos + max + visina;
            }


        /// <summary>
        /// Draws the company header from the top margin. With memorandum set, nothing is drawn.
        /// When the schema's ispisizaglavlje and ispisislikuzaglavlja settings are both not "true",
        /// the header is built from settings at 15-point steps; otherwise a stored image and/or a
        /// free header text are drawn.
        /// </summary>
        public static void ispisiZaglavljeDokumenta(XGraphics gfx, PdfPage pagePDF, double lijevaMargina,double gornjaMargina, XFont printFont, XPdfFontOptions pdfFontOptions, double visinaReda, double bb, bool centrirano = true,bool memorandum=false)
            {
            string pfont = printFont.Name;
            
            XStringFormat format = new XStringFormat();

            XFont testFont = new XFont(pfont, 20, XFontStyle.Bold, pdfFontOptions);
            // The box spans the usable width and is one 20-point bold line high; every header line
            // below reuses it and only moves its Y.
            XRect okvir = new XRect(lijevaMargina, gornjaMargina, (double)pagePDF.Width - lijevaMargina * 2, gfx.MeasureString("Z", testFont).Height);

            if (centrirano) format.Alignment = XStringAlignment.Center;
            else format.Alignment = XStringAlignment.Near;

            if (!memorandum)
                {
                if ((Postavke.vratiPostavku("opci", "ispisizaglavlje", Baze.IMESHEME) != "true" ) & (Postavke.vratiPostavku("Opci", "ispisislikuzaglavlja", Baze.IMESHEME) != "true") )
                    {
                    gfx.DrawString(Postavke.vratiPostavku("Opci", "naziv").Replace('\r', ' ').Replace('\n', ' '), testFont, XBrushes.Black, okvir, format);

                    printFont = new XFont(pfont, 11, XFontStyle.Regular, pdfFontOptions);
                    okvir.Y = (float)(gornjaMargina + 22.5);
                    gfx.DrawString(Postavke.vratiPostavku("Opci", "brojposte") + " " + Postavke.vratiPostavku("Opci", "opcina") + ", " + Postavke.vratiPostavku("Opci", "ulica") + " " + Postavke.vratiPostavku("Opci", "kucnibroj") + Postavke.vratiPostavku("Opci", "dodatakkucnombroju"), printFont, XBrushes.Black, okvir, format);

                    string uz = Postavke.vratiPostavku("Opci", "ziroracun");
                    // The bank account part and its bullet are added in front of the OIB line only
                    // when the setting is not blank.
                    if (uz.Trim() != "") uz = "Žiro račun: " + uz + " • ";
                    string kontakt = Postavke.vratiPostavku("Opci", "kontakt");
                    // A contact line takes the 37.5 slot and pushes the OIB line to 52.5; without
                    // it the OIB line sits at 37.5.
                    if (kontakt.Trim() != "")
                        {
                        okvir.Y = (float)(gornjaMargina + 37.5);
                        gfx.DrawString(kontakt, printFont, XBrushes.Black, okvir, format);
                        okvir.Y = (float)(gornjaMargina + 52.5);
                        }
                    else
                        {
                        okvir.Y = (float)(gornjaMargina + 37.5);
                        }
                    gfx.DrawString(uz + "PDV ID / OIB: " + Postavke.vratiPostavku("Opci", "OIB"), printFont, XBrushes.Black, okvir, format);
                    }
                else
                    {
                    if (Postavke.vratiPostavku("opci", "ispisislikuzaglavlja", Baze.IMESHEME) == "true")
                        {
                        try
                            {
                            // The image name is "memo" plus the schema name with "trgovina"
                            // removed, e.g. schema "trgovina2" gives "memo2"; for "trgovina" it is
                            // just "memo". Single quotes are doubled inside the SQL literal.
                            string  naziv="memo";
                            if (Baze.IMESHEME != "trgovina") naziv += Baze.IMESHEME.Replace("trgovina", "");
                            var rezultat = Baze.npgsqlScalar("SELECT slika FROM adresar.slika WHERE nazivslike='"+naziv.Replace("'", "''")+"'");
                            byte[] data = (byte[])rezultat;
                            // The image is drawn at (5, 0) with its pixel size scaled by 72/96 to
                            // points. Any exception here, including a missing or unreadable image,
                            // is caught and the header goes without the image.
                            using (MemoryStream tok = new MemoryStream(data))
                            using (System.Drawing.Image slika = System.Drawing.Image.FromStream(tok))
                            gfx.DrawImage(slika, 5, 0, slika.Width * 72 / 96, slika.Height * 72 / 96);
                            }
                        catch (Exception)
                            {
                            }
                        }
                    if (Postavke.vratiPostavku("opci", "ispisizaglavlje", Baze.IMESHEME) == "true")
                        {
                        string tekstzaglavlja = Postavke.vratiPostavku("opci", "tekstzaglavlja", Baze.IMESHEME);
                        printFont = new XFont(pfont, 11, XFontStyle.Regular, pdfFontOptions);
                        format.Alignment = XStringAlignment.Near;
                        XTextFormatter formatter = new XTextFormatter(gfx);
                        // The free header text is wrapped by XTextFormatter inside the same box,
                        // in 11-point regular text, left aligned.
                        formatter.DrawString(tekstzaglavlja, printFont, Brushes.Black, okvir, format);

                        }
                    }
                }

           }

        /// <summary>
        /// Draws only the first row of zaglavlje, using the same cell geometry as ispisiRed so
        /// headings line up with row cells of equal widths. Returns the extra height added by
        /// wrapped headings, or 0 when none wrap or the array is empty.
        /// </summary>
        public static double ispisiZaglavlje(XGraphics gfx, PdfPage pagePDF, double lijevaMargina, XFont printFont, XPdfFontOptions pdfFontOptions, pisistring[][] zaglavlje, double yPos, double dodaj = 1)
            {
            string pfont = printFont.Name;
            double max = 0;
            if (zaglavlje.Length != 0)
                {

                XStringFormat format = new XStringFormat();
                double duzina = lijevaMargina;
                double sirinaStranice = (double)pagePDF.Width - lijevaMargina * 2;
                // On Mono the first heading gets two leading spaces so it lines up with the rows,
                // which get the same prefix. They are taken off the caller's array again below.
                if (AppUtilities.Mono()) zaglavlje[0][0].tekst = "  " + zaglavlje[0][0].tekst;
                for (int a = 0; a < zaglavlje[0].Length; a++)
                    {

                    double osize=printFont.Size;
                    double xsize;
                    if (zaglavlje[0][a].velicinaFonta > 0)
                        xsize = zaglavlje[0][a].velicinaFonta;
                    else
                        xsize = osize;


                    XRect okvir = new XRect(duzina, yPos, ((zaglavlje[0][a].duzina) * sirinaStranice) / 100, gfx.MeasureString("", printFont).Height);
                    if (zaglavlje[0][a].desno) format.Alignment = XStringAlignment.Far;
                    else format.Alignment = XStringAlignment.Near;
                    if (zaglavlje[0][a].bold) printFont = new XFont(pfont, xsize, XFontStyle.Bold, pdfFontOptions);
                    else printFont = new XFont(pfont, xsize, XFontStyle.Regular, pdfFontOptions);
                    if (zaglavlje[0][a].uDrugiRed)
                        {
                        // Wrapped headings are always drawn in 10-point regular, whatever size or
                        // bold flag the cell carries.
                        printFont = new XFont(pfont, 10, XFontStyle.Regular, pdfFontOptions);
                        XTextFormatter formatter = new XTextFormatter(gfx);
                        // E.g. 150 points of text in a 100-point box with no newline gives 2 + 1 =
                        // 3 lines, so up to 2 extra line heights are returned.
                        int count = (int)(Math.Ceiling(gfx.MeasureString(zaglavlje[0][a].tekst, printFont).Width / okvir.Width)) + zaglavlje[0][a].tekst.Split(new char[] { '\n' }).Length;
                        okvir.Height = printFont.GetHeight() * count;
                        if ((count * printFont.GetHeight()) > max) max = ((count - 1) * printFont.GetHeight());
                        format.Alignment = XStringAlignment.Near;
                        formatter.DrawString(zaglavlje[0][a].tekst, printFont, Brushes.Black, okvir, format);
                        }
                    else
                        gfx.DrawString(skratiTekst(gfx, printFont, zaglavlje[0][a].tekst, okvir.Width), printFont, Brushes.Black, okvir, format);


                    duzina += dodaj + ((zaglavlje[0][a].duzina) * sirinaStranice) / 100;
                    printFont = new XFont(pfont, osize, XFontStyle.Regular, pdfFontOptions);
                    }
                // Removing the two spaces again leaves the caller's array as it was, so the next
                // page or copy does not get them twice.
                if (AppUtilities.Mono()) zaglavlje[0][0].tekst = zaglavlje[0][0].tekst.Substring(2);
                }
            return max;
            }

        /// <summary>
        /// Lays out one page and returns the updated copy of po. A PDF page is added even when
        /// printing, because its width, height and orientation set the page geometry on both paths;
        /// ev is only read on the printer path and is null in PDF mode.
        /// </summary>
        public static printerOpcije pd_PrintPage(object sender, PrintPageEventArgs ev, printerOpcije po)
            {
            po.pagePDF = po.documentPDF.AddPage();
            if (po.landscape) po.pagePDF.Orientation = PdfSharp.PageOrientation.Landscape;
            XGraphics gfx;
            if (PrintajPDF) gfx = XGraphics.FromPdfPage(po.pagePDF);
            else
                {
                ev.Graphics.PageUnit = System.Drawing.GraphicsUnit.Point;
                // Printer graphics are set to points so coordinates match the PDF page, which
                // PDFsharp measures in points.
                gfx = XGraphics.FromGraphics(ev.Graphics, new XSize());
                }

            double brojredovastranice;
            decimal visinatrenutno = 0;

            string tekst = null;


            XFont printFont = new XFont(po.font, po.velicinaFonta, XFontStyle.Regular, po.pdfFontOptions);
            XStringFormat format = new XStringFormat();
            XTextFormatter formatter = new XTextFormatter(gfx);
            double yPos = 2;
            double razlikaVisine = 0;

            // razlikaVisine is the difference of the line height on a PDF page and on the printer
            // graphics, added to each row so spacing matches the PDF. PDFsharp 6 measures a font's
            // height apart from any graphics, so the difference is 0 on every path.

            brojredovastranice = (double)po.pagePDF.Height / (printFont.GetHeight() + razlikaVisine);
            // The invoice header draws the company block, the page number at x 700, starts content
            // at y 115, reserves 12 fewer rows and uses a 12-point bold title.
            if (po.zaglavljeRacun)
            {
                brojredovastranice = (double)po.pagePDF.Height / (printFont.GetHeight()+razlikaVisine) - 12;
                yPos = 115;
                format.Alignment = XStringAlignment.Center;
                ispisiZaglavljeDokumenta(gfx, po.pagePDF, po.lijevaMargina, po.gornjaMargina, printFont, po.pdfFontOptions, printFont.GetHeight(), printFont.Size * 8, false, false);

                gfx.DrawString(" Stranica " + po.brojStranice.ToString(), printFont, XBrushes.Black, 700, 20, new XStringFormat());
                printFont = new XFont(po.font, 12, XFontStyle.Bold, po.pdfFontOptions);
                }
            else if (po.zaglavljeDokumenta)
                {
                // The document header draws both halves of zaglavljeStranice and the page number
                // at x 500 and starts content at y 65; with neither header, content starts at y 2.
                brojredovastranice = (double)po.pagePDF.Height / (printFont.GetHeight()+razlikaVisine) - 7-2; //7 redaka prazno za po.zaglavlje = zaglavljeStranice()
                printFont = new XFont(po.font, 11, XFontStyle.Bold, po.pdfFontOptions);
                format.Alignment = XStringAlignment.Near;
                gfx.DrawString(" " + Tekst.vratiDioStringa(zaglavljeStranice(),"","\n"), printFont, XBrushes.Black, po.lijevaMargina, 20, new XStringFormat());
                    gfx.DrawString(" " + Tekst.vratiDioStringa(zaglavljeStranice(), "\n",""), printFont, XBrushes.Black, po.lijevaMargina, 20+printFont.GetHeight(), new XStringFormat());
                gfx.DrawString(" Stranica " + po.brojStranice.ToString(), printFont, XBrushes.Black, 500, 20, new XStringFormat());

                yPos = 65;
                }
            formatter = new XTextFormatter(gfx);

            double visinaNaslova=gfx.MeasureString(po.naslov, printFont).Height;
            // count = title height / line height + number of title lines + 1; a one-line title
            // gives 3, so y moves down by one line height plus 2 points, since count - 1 is added
            // as points.
            int count = (int)((visinaNaslova / gfx.MeasureString("Z", printFont).Height) + po.naslov.Split(new char[] { '\n' }).Length+1);
            // The box width takes the margin off three times, one more than the row cells.
            XRect okvir = new XRect(po.lijevaMargina, yPos, (double)po.pagePDF.Width - po.lijevaMargina * 2 - po.lijevaMargina, gfx.MeasureString("Z", printFont).Height * count);
            format = new XStringFormat();
            format.Alignment = XStringAlignment.Near;
            formatter.DrawString(po.naslov, printFont, XBrushes.Black, okvir, format);
            yPos += printFont.GetHeight()+count-1;

            if (po.naslovDodatni!=null)
                {
                
                printFont = new XFont(po.font, po.velicinaFonta, XFontStyle.Bold, po.pdfFontOptions);
                yPos += printFont.GetHeight() * 2;

                okvir = new XRect(po.lijevaMargina, yPos, (float)((double)po.pagePDF.Width - po.lijevaMargina * 2 - po.lijevaMargina), gfx.MeasureString("", printFont).Height);
                format.Alignment = XStringAlignment.Near;
                gfx.DrawString(po.naslovDodatni, printFont, XBrushes.Black, okvir, format);
                }
                
            // Headings: two line gaps, the headings, any wrapped extra height, one line, a grey
            // rule, then one more line.
            if (po.zaglavlje.Length != 0)
                {
                yPos += printFont.GetHeight() * 2;
                yPos += ispisiZaglavlje(gfx, po.pagePDF, po.lijevaMargina, printFont, po.pdfFontOptions, po.zaglavlje, yPos, 1);
                yPos += printFont.GetHeight();

                gfx.DrawLine(Pens.Gray, po.lijevaMargina, yPos+2, (float)po.pagePDF.Width - po.lijevaMargina + 5, yPos+2);
                yPos += printFont.GetHeight();

                }

             // Rows are drawn one point smaller than the base size.
             printFont = new XFont(po.font, (po.velicinaFonta-1), XFontStyle.Regular, po.pdfFontOptions);

            // Rows continue while y stays more than six line heights above the page bottom and
            // rows remain.
            while (yPos < po.pagePDF.Height - printFont.GetHeight() * 6 & po.redniBroj < po.stringZaPrintanje1.GetLength(0))
            {
                tekst = po.stringZaPrintanje1[po.redniBroj][0].tekst;
                // A row whose first cell is exactly "♀" is not drawn: it is consumed, the next
                // page number restarts at 1, hasMorePages is set if rows follow, and the page
                // ends. The later checks on tekst then skip the continuation note.
                if (tekst == "♀")
                {
                    po.redniBroj++;
                    po.brojStranice = 1;
                    if (po.redniBroj > po.stringZaPrintanje1.GetLength(0) - 1) po.hasMorePages = false;
                    else po.hasMorePages = true;
                    break;

                }
                // Only the first cell's first four characters are checked: rows starting "----",
                // "====" or "...." advance y by half a line (two thirds on Mono, plus 2.3 points
                // when printing) and draw a grey, black or light grey rule only when crteuproredu
                // is "true"; each counts as 0.75 row.
                switch (tekst.Substring(0,Math.Min(4,tekst.Length))) {
                    case "----":
                        if (!AppUtilities.Mono()) yPos += printFont.GetHeight() / 2;
                        else {
                            yPos += printFont.GetHeight() / 3 * 2;
                            if (!PrintajPDF) yPos += 2.3;
                            }
                        if (Postavke.vratiPostavku("opci", "crteuproredu").ToLower() =="true") gfx.DrawLine(Pens.Gray, po.lijevaMargina, yPos-2, (float)po.pagePDF.Width - po.lijevaMargina + 5, yPos - 2);
                        visinatrenutno += 0.75m;
                        break; // do not fall through
                    case "====":
                        if (!AppUtilities.Mono()) yPos += printFont.GetHeight() / 2;
                        else
                            {
                            yPos += printFont.GetHeight() / 3 * 2;
                            if (!PrintajPDF) yPos += 2.3;
                            }
                        if (Postavke.vratiPostavku("opci", "crteuproredu").ToLower() == "true") gfx.DrawLine(Pens.Black, po.lijevaMargina, yPos-2, (float)po.pagePDF.Width - po.lijevaMargina + 5, yPos - 2);
                        visinatrenutno += 0.75m;
                        break; // do not fall through
                    case "....":
                        if (!AppUtilities.Mono()) yPos += printFont.GetHeight() / 2;
                        else
                            {
                            yPos += printFont.GetHeight() / 3 * 2;
                            if (!PrintajPDF) yPos += 2.3;
                            }
                        if (Postavke.vratiPostavku("opci", "crteuproredu").ToLower() == "true") gfx.DrawLine(Pens.LightGray, po.lijevaMargina, yPos-2, (float)po.pagePDF.Width - po.lijevaMargina + 5, yPos - 2);
                        visinatrenutno += 0.75m;
                        break; // do not fall through
                    default: 
                       //ako dolazi iz linuxa, da liči normalan printer, dodajem na početak 2 razmaka u svakom stringu
                        if (AppUtilities.Mono())
                            {
                            // The two-space prefix is written into the shared array and taken off
                            // again once the row is drawn, so another copy starts from the same text.
                            po.stringZaPrintanje1[po.redniBroj][0].tekst = "  "+ po.stringZaPrintanje1[po.redniBroj][0].tekst;
                            }
                        double prethodniYPos = yPos;
                        // ispisiRed returns the y position under the tallest cell, wrapped cells
                        // included. razlikaVisine adds the line-height difference measured for printing
                        // on Mono.
                        yPos = ispisiRed(gfx, po.pagePDF, printFont, po.pdfFontOptions, po.lijevaMargina, po.stringZaPrintanje1[po.redniBroj], yPos)+razlikaVisine;
                        if (AppUtilities.Mono()) po.stringZaPrintanje1[po.redniBroj][0].tekst = tekst;
                        // visinatrenutno counts used rows in line heights, e.g. a wrapped row
                        // moving y by 24 with a 12-point line counts 2.
                        visinatrenutno += (decimal)((yPos-prethodniYPos) / printFont.GetHeight());
                        break; // do not fall through
                }
                po.redniBroj++;
            }
            // Trailing rows start only after every main row is done. They are drawn in 11 point on
            // this page if the rows used plus their count stay under brojredovastranice; otherwise
            // hasMorePages is set, and the next page, having no main rows left, prints headings
            // and then these rows.
            if (po.redniBroj >= po.stringZaPrintanje1.GetLength(0) & po.tekstposlije != null)
            {
                int duljinaposlije = po.tekstposlije.GetLength(0);
                yPos += printFont.GetHeight();
                printFont = new XFont(po.font, 11, XFontStyle.Regular, po.pdfFontOptions);

                po.hasMorePages = false;
                if ((int)visinatrenutno + duljinaposlije < brojredovastranice)
                {
                    po.redniBroj = 0;
                    // From here on redniBroj indexes tekstposlije; each trailing row counts as one
                    // row whatever its height.
                    po.stringZaPrintanje1 = po.tekstposlije;
                    while (((int)visinatrenutno < brojredovastranice) & (po.redniBroj < po.tekstposlije.GetLength(0)))
                    {
                        tekst = po.stringZaPrintanje1[po.redniBroj][0].tekst;
                        if (AppUtilities.Mono())
                            {
                            po.stringZaPrintanje1[po.redniBroj][0].tekst = "  " + po.stringZaPrintanje1[po.redniBroj][0].tekst;
                            }
                        yPos = ispisiRed(gfx, po.pagePDF, printFont, po.pdfFontOptions, po.lijevaMargina, po.stringZaPrintanje1[po.redniBroj], yPos);
                        if (AppUtilities.Mono()) po.stringZaPrintanje1[po.redniBroj][0].tekst = tekst;
                        visinatrenutno += 1;
                        po.redniBroj++;
                    }
                }
                else po.hasMorePages = true;
            }
            else
            {
                // Main rows remain or there is no trailing text: without trailing text nothing
                // more is owed here, otherwise more pages follow.
                if (tekst != "♀" & po.tekstposlije == null) po.hasMorePages = false;
                else if (tekst != "♀") po.hasMorePages = true;
             }
            if (tekst != "♀")
            {
                // The grey rule, the right-padded continuation note and the page number increment
                // are applied when rows remain after at least one was read on this page, or when
                // more pages are pending.
                if (((tekst != null) && (po.redniBroj < po.stringZaPrintanje1.GetLength(0))) || (po.hasMorePages))
                {
                    printFont = new XFont(po.font, po.velicinaFonta, XFontStyle.Bold, po.pdfFontOptions);
                    yPos += printFont.GetHeight() * 2;
                    gfx.DrawLine(Pens.Gray, po.lijevaMargina, yPos, (float)po.pagePDF.Width - po.lijevaMargina + 5, yPos);
                    yPos += printFont.GetHeight();
                    gfx.DrawString("Nastavak na slijedećoj stranici ...".PadLeft(90), printFont, Brushes.Black, po.lijevaMargina, yPos, new XStringFormat());
                    po.hasMorePages = true;
                    po.brojStranice++;
                }
                else po.hasMorePages = false;

            }

            // In PDF mode each further page is drawn by recursion, passing on the copy with the
            // current progress; on the printer path PrintDocument raises the next PrintPage event
            // instead.
            if (PrintajPDF&po.hasMorePages) pd_PrintPage(sender, ev, po);

            // In PDF mode IspisiA4 ignores the returned copy, but pages reach the file because
            // documentPDF is the same PdfDocument object on every call.
            return po;
            }



        /// <summary>
        /// Entry point for printing rows: datoteka is the PDF file name before cleanup, and
        /// lijevaMargina is applied on both sides of the page.
        /// </summary>
        public static void IspisiA4(pisistring[][] string1,  string _naslov, pisistring[][] _zaglavlje, string _naslovDodatni=null,pisistring[][] _tekstposlije=null,float _velicinafonta=9f,bool _zaglavljeRacun = false,bool _landscape = false,int primjeraka=1,bool _zaglavljeDokumenta=true,string datoteka="----",double lijevaMargina=30.0)
            {
            
            // On Mono PDFsharp is pointed at /usr/share/fonts/ to find font files.
            if (AppUtilities.Mono()) PdfSharp.Internal.NativeMethods.FontDirectory = "/usr/share/fonts/";
            if (PrintajPDF) primjeraka = 1;
            System.Windows.Forms.PrintDialog pd=null;
            bool ZelimPrintat=true;
            if (PrintDialog)
                {
                pd=new System.Windows.Forms.PrintDialog();
                // Cancelling the dialog produces neither printed pages nor a PDF.
                if (pd.ShowDialog()!=DialogResult.OK) ZelimPrintat=false;
                }

            if (ZelimPrintat)
                {
                // Each copy gets a new PrintDocument and fresh options starting at row 0 and page
                // 1, reusing the same row arrays; this is why the Mono prefixes are removed after
                // each row.
                for (int a = 1; a <= primjeraka; a++)
                    {
                    PrintDocument dokument = null;
                    if (!PrintajPDF)
                        {
                        dokument = new PrintDocument();
                        // StandardPrintController prints without the status dialog that a
                        // PrintDocument shows by default.
                        dokument.PrintController = new StandardPrintController();
                        if (PrintDialog) dokument.PrinterSettings = pd.PrinterSettings;
                        }
                    po = new printerOpcije
                        {
                        brojStranice = 1,
                        font = Postavke.vratiPostavku("Opci", "fontzaracun"),
                        gornjaMargina = 22,
                        hasMorePages = false,
                        landscape = _landscape,
                        lijevaMargina = lijevaMargina,
                        naslov = _naslov,
                        naslovDodatni = _naslovDodatni,
                        pdfFontOptions = new XPdfFontOptions(PdfSharp.Pdf.PdfFontEncoding.Unicode, PdfFontEmbedding.Default),
                        redniBroj = 0,
                        stringZaPrintanje1 = string1,
                        tekstposlije = _tekstposlije,
                        velicinaFonta = _velicinafonta,
                        zaglavlje = _zaglavlje,
                        zaglavljeRacun = _zaglavljeRacun,
                        zaglavljeDokumenta = _zaglavljeDokumenta,
                        documentPDF = new PdfDocument()
                        };
                    // An empty font setting falls back to Arial.
                    if (po.font == "") po.font = "Arial";
                    // In PDF mode the whole document is rendered right here, page by page through
                    // recursion, with no sender and no event arguments.
                    if (PrintajPDF) pd_PrintPage(null,null,po);
                    else dokument.PrintPage += new PrintPageEventHandler(pd_PrintPage1);

                    if (!PrintajPDF)
                        {
                        if (_landscape) dokument.DefaultPageSettings.Landscape = true;
                        dokument.Print();
                        }
                    else  //ako se printa u pdf, onda se file sprema na desktopu, u folder eureka-pdf_dokumenti. Printaju se samo prvi primjerci
                        {
                        // E.g. "Stanje: 1/2" becomes "Stanje--1-2": slashes, spaces and colons
                        // turn into dashes, bullets and quotes are dropped, carriage returns
                        // vanish and line feeds become dashes.
                        datoteka = datoteka.Replace("/", "-").Replace(" ", "-").Replace(":", "-").Replace("•", "").Replace("\"", "").Replace('\r', '*').Replace('\n', '-').Replace("*", "").Trim();
                        datoteka = folderZaDatoteku() + datoteka + ".pdf";
                        try
                            {
                            // An existing file of that name is overwritten; if saving or opening
                            // throws, the exception is caught and reported through
                            // Greska.spremigresku with a hint that a file of the same name may
                            // already be open.
                            po.documentPDF.Save(datoteka);
                            // Mono ne otvara dokument sam (javlja "Access denied"), pa ga predaje xdg-open
                            if (AppUtilities.Mono()) Process.Start("xdg-open", "\"" + datoteka.Replace('\\', '/') + "\"");
                            else Process.Start(datoteka);

                            }
                        catch (Exception ex)
                            {
                            Greska.spremigresku("Greška kod kreiranja pdf datoteke! \nProvjerite da pdf datoteka s istim imenom nije već otvorena. ", true, ex.ToString());
                            }
                        }
                    }
                }
            }

        /// <summary>
        /// PrintPage handler: stores the updated copy back into the static po so the next event
        /// continues from its row index and page number.
        /// </summary>
        static void pd_PrintPage1(object sender, PrintPageEventArgs ev)
            {
            po = pd_PrintPage(sender, ev, po);
            /// Indicate whether there are more pages to print
            ev.HasMorePages = po.hasMorePages;
            }

        /// <summary>
        /// Prints a DataTable as an A4 report; an empty table prints nothing. All decimals are set
        /// to 2, a single heading row is built, and the title doubles as the PDF file name.
        /// </summary>
        public static void posaljiTablicuNaIspis(DataTable tablica, string naslov1, string[] desno, string[] zbrojiti = null, bool landscape = false, bool mozeUDrugiRed = false, pisistring[][] tekstposlije = null, float velicinafonta = 11f)
            {
            if (tablica.Rows.Count > 0)
                {
                List<pisistring[]> stavke = new List<pisistring[]>();
                DataTable tablicaStringova = pretvoriTablicuUString(tablica, 2, 2);
                // No spacer rows, dashed spacers or totals-only mode; totals are added only when
                // zbrojiti is given.
                stavke = kreirajStavkeZaIspis(tablicaStringova, stavke, 2, 2, 2, desno, zbrojiti, false, false, false, velicinafonta);
                List<pisistring[]> zaglavlje = new List<pisistring[]>();
                // The heading row is built from the string table so its widths match the data
                // rows; its size is left at 0, so headings use the base font.
                zaglavlje.Add(kreirajZaglavljeIzvjestaja(tablicaStringova, desno, mozeUDrugiRed).ToArray());
                IspisiA4(stavke.ToArray(), naslov1, zaglavlje.ToArray(), null, tekstposlije, velicinafonta, false, landscape, 1, true, naslov1);
                }
            }
        }
    }
