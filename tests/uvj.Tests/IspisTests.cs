/*
 * Tests the report printing in Uvijek.printer end to end by writing real PDFs and reading them
 * back with pdfinfo and pdftotext, along with the smaller steps that build a report: turning a
 * table into padded text, header and item rows, receipt headers and printer sequences. Robe builds
 * a two-column sample table, Pokreni runs an external tool and returns its standard output, and
 * Pdf gives the path where a titled report is expected. Tests set the static PrintajPDF and
 * PrintDialog before each print call, and those that print company data first seed adresar.maticni
 * through PostavkeTests.Maticni.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Uvijek;
using Xunit;
using static Uvijek.printer;

namespace uvj.Tests
{
    public class IspisTests
    {
        /// <summary>
        /// Row i holds "Roba i" and amount i, so 150 rows sum to 150·151/2 = 11325, the total
        /// checked on the last page.
        /// </summary>
        static DataTable Robe(int redova)
        {
            var tablica = new DataTable();
            tablica.Columns.Add("Naziv", typeof(string));
            tablica.Columns.Add("Iznos", typeof(decimal));
            for (int i = 1; i <= redova; i++)
                tablica.Rows.Add("Roba " + i, i);
            return tablica;
        }

        /// <summary>
        /// Output is read to the end before WaitForExit so a long output cannot fill the pipe and
        /// stall the tool; redirection needs UseShellExecute off.
        /// </summary>
        static string Pokreni(string program, string argumenti)
        {
            var p = Process.Start(new ProcessStartInfo(program, argumenti) { UseShellExecute = false, RedirectStandardOutput = true });
            string izlaz = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return izlaz;
        }

        /// <summary>
        /// Takes the number from pdfinfo's "Pages:" line, with Substring(6) dropping the
        /// six-character label; it throws if that line is missing, which IzvjestajNaPrinter guards
        /// against before calling it.
        /// </summary>
        static int Stranica(string pdf) => int.Parse(Pokreni("pdfinfo", "\"" + pdf + "\"").Split('\n').First(l => l.StartsWith("Pages:")).Substring(6).Trim());

        /// <summary>
        /// Joins folderZaDatoteku and the name into a path with forward slashes; callers pass the
        /// title with dashes for spaces, so "Izvjestaj robe" is looked up as Izvjestaj-robe.pdf.
        /// </summary>
        static string Pdf(string naslov) => (folderZaDatoteku() + naslov + ".pdf").Replace('\\', '/');

        [Fact]
        public void IzvjestajUPdfNaViseStranica()
        {
            // Maticni seeds the company line the page header prints, and hr-HR yields the
            // "11.325,00" total format.
            PostavkeTests.Maticni("uvj_ispis");
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("hr-HR");
            PrintajPDF = true;
            PrintDialog = false;
            File.Delete(Pdf("Izvjestaj-robe"));
            // A small xdg-open script put first on PATH writes the path it receives into a file,
            // so the test can see which PDF was handed to the desktop opener.
            string mapa = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "uvj-xdg")).FullName, otvoreno = Path.Combine(mapa, "otvoreno");
            File.Delete(otvoreno);
            File.WriteAllText(Path.Combine(mapa, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + otvoreno + "\n");
            Pokreni("chmod", "+x " + Path.Combine(mapa, "xdg-open"));
            Environment.SetEnvironmentVariable("PATH", mapa + ":" + Environment.GetEnvironmentVariable("PATH"));
            // 150 rows do not fit on one page, so the report must continue on further pages,
            // repeating the column header and noting the continuation on every page but the last.
            posaljiTablicuNaIspis(Robe(150), "Izvjestaj robe", new[] { "iznos" }, new[] { "iznos" });
            Assert.True(File.Exists(Pdf("Izvjestaj-robe")));
            // The opener may run after the call returns, so the test polls up to 50 times at 100
            // ms, about five seconds.
            for (int i = 0; i < 50 && !File.Exists(otvoreno); i++) Thread.Sleep(100);
            Assert.Equal(Pdf("Izvjestaj-robe"), File.ReadAllText(otvoreno).Trim());
            string tekst = Pokreni("pdftotext", "-layout \"" + Pdf("Izvjestaj-robe") + "\" -");
            // pdftotext ends each page with a form feed; the empty piece after the last one is
            // dropped.
            string[] stranice = tekst.Split('\f').Where(s => s.Trim() != "").ToArray();
            Assert.True(stranice.Length > 1);
            Assert.Contains("Izvjestaj robe", stranice[0]);
            Assert.Contains("Obrt Test, 21000 Split, Obala 7, OIB: 12345678903", stranice[0]);
            Assert.All(stranice, s => Assert.Contains("Naziv", s));
            Assert.All(stranice.Take(stranice.Length - 1), s => Assert.Contains("Nastavak na slijedećoj stranici", s));
            Assert.DoesNotContain("Nastavak", stranice.Last());
            // The trailing space keeps "Roba 1" from matching inside "Roba 10" and the like, so
            // every single row must appear.
            for (int i = 1; i <= 150; i++)
                Assert.Contains("Roba " + i + " ", tekst);
            Assert.Contains("11.325,00", stranice.Last());

            // a page that fills with one row left hands that row on, and the rows and headings given stay as they were
            var zaglavlje = new[] { new[] { new pisistring("Stupac") } };
            Func<int, pisistring[][]> stavke = n => Enumerable.Range(1, n).Select(i => new[] { new pisistring("Stavka " + i) }).ToArray();
            IspisiA4(stavke(200), "Stavke", zaglavlje, datoteka: "uvj-stavke");
            // Counts item lines on page 1 of a 200-item print to learn how many rows fit, then
            // prints one more than that so the final row is the one that overflows.
            int naPrvoj = Pokreni("pdftotext", "-l 1 \"" + Pdf("uvj-stavke") + "\" -").Split('\n').Count(l => l.Trim().StartsWith("Stavka "));
            pisistring[][] redovi = stavke(naPrvoj + 1);
            IspisiA4(redovi, "Stavke", zaglavlje, datoteka: "uvj-stavke");
            Assert.Contains("Stavka " + (naPrvoj + 1), Pokreni("pdftotext", "\"" + Pdf("uvj-stavke") + "\" -"));
            // IspisiA4 must leave the arrays it was given unchanged, so the first item and the
            // header text are checked after the second call.
            Assert.Equal("Stavka 1", redovi[0][0].tekst);
            Assert.Equal("Stupac", zaglavlje[0][0].tekst);
            Baze.IMEBAZE = null;
        }

        [Fact]
        public void PrijelomStraniceZapocinjeNoviDokument()
        {
            // Starts from fresh settings with no database selected.
            Pomoc.Postavke();
            PrintajPDF = true;
            var redovi = new List<pisistring[]>();
            redovi = pisi("Prvi dokument", redovi);
            // A row holding "♀" starts a new document, and page numbering starts over, so both
            // pages read "Stranica 1".
            redovi = pisi("♀", redovi);
            redovi = pisi("Drugi dokument", redovi);
            // The "----" row is expected not to show in the output at all.
            redovi = pisi("----", redovi);
            var poslije = new[] { new[] { new pisistring("Potpis") } };
            // The extra title and the closing rows in poslije are expected on the page of the
            // second document.
            IspisiA4(redovi.ToArray(), "Racuni", new pisistring[0][], "Dodatni naslov", poslije, datoteka: "uvj-prijelom");
            string tekst = Pokreni("pdftotext", "-layout \"" + Pdf("uvj-prijelom") + "\" -");
            string[] stranice = tekst.Split('\f').Where(s => s.Trim() != "").ToArray();
            Assert.Equal(2, stranice.Length);
            Assert.Contains("Stranica 1", stranice[0]);
            Assert.Contains("Prvi dokument", stranice[0]);
            Assert.Contains("Stranica 1", stranice[1]);
            Assert.Contains("Drugi dokument", stranice[1]);
            Assert.Contains("Dodatni", stranice[1]);
            Assert.Contains("Potpis", stranice[1]);
            Assert.DoesNotContain("----", tekst);

            // a page break as the last row gives no blank page after it
            IspisiA4(pisi("♀", pisi("Jedini dokument", new List<pisistring[]>())).ToArray(), "Racuni", new pisistring[0][], datoteka: "uvj-prijelom");
            Assert.Equal(1, Stranica(Pdf("uvj-prijelom")));
        }

        [Fact]
        public void IzvjestajNaPrinter()
        {
            // Printing to PDF first gives the page count that the printer job is compared against.
            Pomoc.Postavke();
            PrintajPDF = true;
            posaljiTablicuNaIspis(Robe(150), "uvj printer", new[] { "iznos" }, new[] { "iznos" });
            int stranica = Stranica(Pdf("uvj-printer"));
            // The test expects the printer job to show up as a PDF in the PDF folder of the user's
            // home.
            string mapa = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "/PDF";
            Directory.CreateDirectory(mapa);
            // Files already there are remembered so that only the file of this job is picked up.
            var prije = Directory.GetFiles(mapa);
            PrintajPDF = false;
            posaljiTablicuNaIspis(Robe(150), "uvj printer", new[] { "iznos" }, new[] { "iznos" });
            string[] novi = null;
            // Polls every half second, up to 60 times or about 30 seconds, until a new file
            // appears.
            for (int i = 0; i < 60 && (novi == null || novi.Length == 0); i++)
            {
                Thread.Sleep(500);
                novi = Directory.GetFiles(mapa).Except(prije).ToArray();
            }
            Assert.Single(novi);
            // cups-pdf may still be writing the file
            int ispisano = 0;
            // Retries up to 20 times while pdfinfo shows no page count yet or a different one.
            for (int i = 0; i < 20 && ispisano != stranica; i++, Thread.Sleep(500))
                ispisano = Pokreni("pdfinfo", "\"" + novi[0] + "\"").Contains("Pages:") ? Stranica(novi[0]) : 0;
            Assert.Equal(stranica, ispisano);
        }

        [Fact]
        public void DijeloviIzvjestaja()
        {
            // hr-HR makes the padded numbers use a comma as the decimal separator.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("hr-HR");
            var tablica = new DataTable();
            tablica.Columns.Add("Količina", typeof(decimal));
            tablica.Columns.Add("MPC", typeof(decimal));
            tablica.Columns.Add("Datum", typeof(DateTime));
            tablica.Columns.Add("Broj", typeof(int));
            tablica.Columns.Add("Opis", typeof(string));
            tablica.Columns.Add("__id", typeof(int));
            tablica.Rows.Add(1.5m, 2m, new DateTime(2024, 3, 5), 7, new string('x', 101), 1);
            tablica.Rows.Add(2m, 3m, new DateTime(2024, 3, 6), 8, "kratko", 2);

            // With 3 quantity decimals and 2 price decimals, 1.5 becomes "1,500" and 2 becomes
            // "2,00"; each is padded on the left to its column's width, 20, 14 and 8 for the
            // integer.
            DataTable tekst = pretvoriTablicuUString(tablica, 3, 2);
            Assert.Equal("1,500".PadLeft(20), tekst.Rows[0]["Količina"]);
            Assert.Equal("2,00".PadLeft(14), tekst.Rows[0]["MPC"]);
            Assert.Equal("7".PadLeft(8), tekst.Rows[0]["Broj"]);

            // Renaming the text column to "--Opis" marks it as wide; the header built next lists
            // neither it nor __id.
            oznaciSirokeKolone(tekst);
            Assert.True(tekst.Columns.Contains("--Opis"));
            // Column names are matched without regard to case, so "mpc" makes the MPC heading
            // right-aligned.
            var zaglavlje = kreirajZaglavljeIzvjestaja(tekst, new[] { "mpc" });
            Assert.Equal(new[] { "Količina  ", "MPC  ", "Datum  ", "Broj  " }, zaglavlje.Select(z => z.tekst));
            Assert.True(zaglavlje[1].desno);
            Assert.Equal(new[] { 32, 22, 32, 12 }, zaglavlje.Select(z => z.duzina));

            // A wide value goes on its own line after its row as "    Opis: " plus the text, a row
            // of spaces follows each item, and after a "----" line comes the quantity total 1,5 +
            // 2 = 3,500 with three decimals.
            var stavke = kreirajStavkeZaIspis(tekst, new List<pisistring[]>(), 3, 2, 2, new[] { "mpc" }, new[] { "količina" });
            Assert.Equal("    Opis: " + new string('x', 101), stavke[1][0].tekst);
            Assert.Equal("  ", stavke[2][0].tekst);
            Assert.Equal("----", stavke[stavke.Count - 2][0].tekst);
            Assert.Equal("3,500", stavke.Last()[0].tekst);
        }

        [Fact]
        public void ZaglavljaRacunaIStranice()
        {
            // Seeds the company data that logoMaliprinter turns into receipt header rows; the
            // place line begins with the sequence sekvence.vrati returns for ESCPOS and rezanje.
            PostavkeTests.Maticni("uvj_zaglavlje");
            var mali = logoMaliprinter(new List<pisistring[]>());
            Assert.Equal("Obrt Test", mali[3][0].tekst);
            Assert.Equal((char)29 + "V0" + "21000 Split, Obala 7", mali[4][0].tekst);
            Assert.Equal("OIB: 12345678903", mali[5][0].tekst);
            Assert.Equal(new string('-', 40), mali.Last()[0].tekst);

            // The Linux variant returns plain strings, centring the name in 40 columns with
            // AppUtilities.sredina and ending with a single-space line.
            var linux = logoMaliprinterLinux(new List<string>());
            Assert.Equal(AppUtilities.sredina("Obrt Test", 40), linux[0]);
            Assert.Equal(" ", linux.Last());

            // The page header puts the schema comment between >> and << on a second line, so the
            // schema is created with a comment in the seeded database first.
            Baze.IMESHEME = "trgovina";
            Baze.npgsql("CREATE SCHEMA trgovina; COMMENT ON SCHEMA trgovina IS 'Glavno skladište'");
            Assert.Equal("Obrt Test, 21000 Split, Obala 7, OIB: 12345678903\n>>Glavno skladište<<", zaglavljeStranice());

            // With postavkeLokalno on, company data comes from an Opci element in the settings
            // XML; the missing place and street leave empty slots between the commas.
            Baze.postavkeLokalno = true;
            var postavke = XElement.Load(Postavke.imeOpcePostavke());
            postavke.Add(new XElement("Opci", new XElement("naziv", "Lokalni obrt"), new XElement("OIB", "1")));
            postavke.Save(Postavke.imeOpcePostavke());
            Assert.StartsWith("Lokalni obrt,  ,  , OIB: 1\n>>", zaglavljeStranice());
            // Restores default settings, which also turns postavkeLokalno off and clears the
            // database name.
            Pomoc.Postavke();
        }

        [Fact]
        public void SekvencePrintera()
        {
            // An empty printer type gives an empty string rather than throwing.
            Assert.Equal((char)29 + "V0", sekvence.vrati("ESCPOS", "rezanje"));
            Assert.Equal("", sekvence.vrati("", "rezanje"));
        }
    }
}
