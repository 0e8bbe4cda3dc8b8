/*
 * Unit tests pin down the behaviour of the Uvijek text, check-digit and utility helpers. Each test
 * feeds fixed inputs and asserts exact strings, numbers or tables, so these expectations act as
 * the contract for the helpers. The assertions on numbers and dates rely on the Croatian culture
 * set in the constructor. Some tests also expect a Unix-style home directory and write real files
 * under the temporary folder and the home folder.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Uvijek;
using Xunit;

namespace uvj.Tests
{
    public class TekstTests
    {
        /// <summary>
        /// G carries a Description and K does not, so the last assertions can compare lookup with
        /// and without the attribute.
        /// </summary>
        enum Nacin { [Description("Gotovina")] G = 1, K = 2 }

        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts on hr-HR, where the
        /// decimal separator is a comma.
        /// </summary>
        public TekstTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("hr-HR");
        }

        [Fact]
        public void OblikovanjeBrojevaIDatuma()
        {
            // 1234.5 with two decimals formats as "1234,50", which is seven characters, and a
            // width of 6 keeps only the rightmost six.
            Assert.Equal("234,50", Tekst.prikBrojTocka(1234.5m, 6, 2));
            Assert.Equal("   0", Tekst.prikBrojTocka(0, 4, 2));
            Assert.Equal("   ", Tekst.prikBrojBezNule(0, 3, 2));
            // The fourth argument is placed in front of the number, so 5 becomes "-5,0", padded on
            // the left to width 6.
            Assert.Equal("  -5,0", Tekst.prikBroj(5m, 6, 1, "-"));
            Assert.Equal("   12", Tekst.prikBrojBezDec(12m, 5));
            // Whole amounts lose their decimals, but 12.5 keeps two, giving "12,50" padded to
            // width 6.
            Assert.Equal(" 12,50", Tekst.prikBrojBezDec(12.5m, 6));
            // The string input uses a comma, but the output uses a dot, right-aligned in 8
            // characters.
            Assert.Equal("  1234.5", Tekst.prikbr("1234,5", 8, 2));
            Assert.Equal(1.5m, Tekst.stringUDecimal("1,5"));
            Assert.Equal(0m, Tekst.stringUDecimal("x"));
            Assert.Equal(1.5m, Tekst.vratiBroj("1.5"));
            Assert.Equal(0m, Tekst.vratiBroj(" "));
            // The minutes become a fraction of an hour, so 8 plus 30/60 gives 8.5.
            Assert.Equal(8.5m, Tekst.timeUDecimal("08:30"));
            Assert.Equal("2024-03-05", Tekst.vratiDatum(new DateTime(2024, 3, 5)));
            Assert.Equal("20240305", Tekst.vratiDatum(new DateTime(2024, 3, 5), true));
            // 2024 is a leap year, so February ends on the 29th.
            Assert.Equal(new DateTime(2024, 2, 29), Tekst.vratiZadnjiDanUMjesecu(2024, 2));
        }

        [Fact]
        public void DijeloviTekstaISlova()
        {
            Assert.Equal("abc", Tekst.vratiDioStringa("abc\ndef", "", "\n"));
            Assert.Equal("def", Tekst.vratiDioStringa("abc\ndef", "\n"));
            // A delimiter at the very end leaves nothing after it, so the result is empty.
            Assert.Equal("", Tekst.vratiDioStringa("abc", "c"));
            Assert.Equal("ab  ", Tekst.vratiTekst(" ab", 4));
            Assert.Equal(" ab ", Tekst.vratiTekst("ab", 4, true));
            Assert.Equal("abc", Tekst.vratiTekst("abcdef", 3));
            // The conversion maps the ten Croatian letters, in order, to the ASCII punctuation
            // characters, and the next two assertions check the reverse mapping.
            Assert.Equal("[\\^]@{|~}`", Tekst.promijeniSlovaU437("ŠĐČĆŽšđčćž"));
            Assert.Equal("ŠĐČĆŽšđčćž", Tekst.promijeniSlovaU852("[\\^]@{|~}`"));
            Assert.Equal("ŠĐČĆŽšđčćž", Tekst.slova("[\\^]@{|~}`"));
            Assert.Equal("  ab", AppUtilities.sredina("ab", 6));
        }

        [Fact]
        public void FiltriTipki()
        {
            // A letter passes through unchanged and is not marked handled, while '-' is blocked by
            // setting Handled.
            var slovo = new KeyPressEventArgs('a');
            Assert.Equal("a", Tekst.tipke(slovo));
            Assert.False(slovo.Handled);
            var crtica = new KeyPressEventArgs('-');
            Assert.Equal("", Tekst.tipke(crtica));
            Assert.True(crtica.Handled);
            // Backspace must pass the digits-only filter so that editing still works.
            Assert.Equal("\b", Tekst.samobrojevi(new KeyPressEventArgs('\b')));
            var nije = new KeyPressEventArgs('a');
            Assert.Equal("", Tekst.samobrojevi(nije));
            Assert.True(nije.Handled);
        }

        [Fact]
        public void CsvUTablicu()
        {
            string datoteka = Path.GetTempFileName();
            // The middle line has no semicolon, so it is expected to be skipped by the table
            // reader but still counted by the line counter.
            File.WriteAllText(datoteka, "Zagreb;10000\nbez točke zareza\nSplit;21000\n");
            DataTable tablica = Tekst.csvUDataTable(datoteka);
            Assert.Equal(2, tablica.Rows.Count);
            Assert.Equal("21000", tablica.Rows[1][1]);
            Assert.Equal(3, Tekst.PrebrojiLinije(datoteka));
            // A fresh temp file is empty and yields a table with no rows.
            Assert.Equal(0, Tekst.csvUDataTable(Path.GetTempFileName()).Rows.Count);
        }

        [Fact]
        public void KontrolniBrojevi()
        {
            Assert.True(kontrolniBroj.ISO7064("12345678903"));
            // An empty value is accepted rather than treated as invalid.
            Assert.True(kontrolniBroj.ISO7064(""));
            bool poruka = false;
            // The callback has to be registered before the failing check, because the test expects
            // the failure to raise the message through it.
            Pomoc.UPoruci(() => poruka = true);
            Assert.False(kontrolniBroj.ISO7064("12345678900"));
            Assert.True(poruka);

            Assert.True(kontrolniBroj.provjeriIBAN("HR1210010051863000160"));
            Assert.False(kontrolniBroj.provjeriIBAN("HR1310010051863000160"));
            // The same IBAN with one digit removed fails on length alone.
            Assert.False(kontrolniBroj.provjeriIBAN("HR121001005186300016"));
            Assert.True(kontrolniBroj.provjeriIBAN(" "));
            Assert.True(kontrolniBroj.provjeriSifruOpcine("01236"));
            Assert.False(kontrolniBroj.provjeriSifruOpcine("01235"));
            Assert.True(kontrolniBroj.provjeriJMBG("0101990330000"));
            Assert.False(kontrolniBroj.provjeriJMBG("010199033000"));
            Assert.True(kontrolniBroj.MOD11P7("123455"));
            Assert.False(kontrolniBroj.MOD11P7("123456"));
            Assert.True(kontrolniBroj.MOD10ZB("123451"));
            Assert.True(kontrolniBroj.MOD11INI("123455"));
            Assert.True(kontrolniBroj.MOD11INI(""));
            Assert.True(kontrolniBroj.MODUL10("79927398713"));
            Assert.False(kontrolniBroj.MODUL10("79927398710"));
            Assert.True(kontrolniBroj.MODUL10MODUL11("12345665"));
            Assert.False(kontrolniBroj.MODUL10MODUL11("12345660"));
            Assert.True(AppUtilities.IsValidGtin("4006381333931"));
            Assert.False(AppUtilities.IsValidGtin("4006381333932"));
            Assert.False(AppUtilities.IsValidGtin("12345"));
        }

        [Fact]
        public void PomocneFunkcije()
        {
            // The period text uses Croatian plural forms: "godine" for 4, "godina" for 12 and 0,
            // "mjesec" and "dan" for 1, and "dana" for 15, 0 and 3.
            var period = AppUtilities.vratiPeriod(new DateTime(2020, 1, 10), new DateTime(2024, 3, 25));
            Assert.Equal("4 godine, 2 mjeseca, 15 dana", period.tekst);
            // The end date comes before the start date here, and the result is still a positive
            // period.
            Assert.Equal("12 godina, 1 mjesec, 1 dan", AppUtilities.vratiPeriod(new DateTime(2024, 2, 2), new DateTime(2012, 1, 1)).tekst);
            Assert.Equal("0 godina, 2 mjeseca, 0 dana", AppUtilities.vratiPeriod(new DateTime(2024, 3, 10), new DateTime(2024, 1, 10)).tekst);
            Assert.Equal("3 godine, 2 mjeseca, 3 dana", AppUtilities.vratiPeriod(new DateTime(2020, 2, 29), new DateTime(2023, 5, 1)).tekst);
            Assert.Equal(0.25m, AppUtilities.dijeli(1, 4));
            // A divisor this close to zero gives 0 instead of a huge quotient.
            Assert.Equal(0m, AppUtilities.dijeli(1, 0.00000000001m));
            Assert.Equal(20m, AppUtilities.preracunataStopa(25));
            Assert.True("".Prazno());
            Assert.True(((object)null).Prazno());
            Assert.False("a".Prazno());
            Assert.Equal(5, AppUtilities.ConvertToInt(5));
            Assert.Equal(0, AppUtilities.ConvertToInt(null));
            Assert.Equal(12, AppUtilities.ConvertToInt(12L));
            Assert.True(AppUtilities.Mono());
            Assert.Equal("/home/", AppUtilities.dirhome());
            Assert.Equal("/", AppUtilities.dir());
            // For a missing font, the returned fallback name checks as installed and comes back
            // unchanged.
            Assert.Equal(AppUtilities.IsFontInstalled("Nema takvog fonta"), AppUtilities.IsFontInstalled(AppUtilities.IsFontInstalled("Nema takvog fonta")));
            Assert.Contains("sans", AppUtilities.IsFontInstalled("Nema takvog fonta").ToLower());
            Assert.EndsWith("<int>5</int>", AppUtilities.XmlUString(5));

            Directory.CreateDirectory(AppUtilities.dirhome() + "eureka");
            Baze.IMEBAZE = null;
            string oznaka = Guid.NewGuid().ToString();
            AppUtilities.spremiUTXTdatoteku("uvjdnevnik", oznaka);
            // Year and month are concatenated without padding, so March 2024 gives
            // "uvjdnevnik__20243.txt".
            Assert.Contains(oznaka, File.ReadAllText(AppUtilities.dirhome() + "eureka/uvjdnevnik__" + DateTime.Now.Year + DateTime.Now.Month + ".txt"));

            var tablica = new DataTable();
            tablica.Columns.Add("vrsta");
            tablica.Columns.Add("iznos", typeof(decimal));
            tablica.Rows.Add("a", 1m);
            tablica.Rows.Add("b", 2m);
            tablica.Rows.Add("a", DBNull.Value);
            tablica.Rows.Add("a", 4m);
            // The DBNull row is skipped, so the total is 1+2+4=7; filtering on vrsta "a" gives
            // 1+4=5.
            Assert.Equal(7m, AppUtilities.zbrojiKolonuUTablici(tablica, "iznos"));
            Assert.Equal(5m, AppUtilities.zbrojiKolonuUTablici(tablica, "iznos", "vrsta", "a"));
            // Only 2 and 4 pass "iznos > 1", and the descending sort puts 4 first.
            DataTable odabrane = AppUtilities.selectDataTable(tablica, "iznos > 1", "iznos DESC");
            Assert.Equal(2, odabrane.Rows.Count);
            Assert.Equal(4m, odabrane.Rows[0]["iznos"]);
            Assert.Null(AppUtilities.selectDataTable(null, ""));

            Assert.Equal("Gotovina", Nacin.G.ToName());
            // K has no Description, so the name lookup returns an empty string and the attribute
            // lookup returns null.
            Assert.Equal("", Nacin.K.ToName());
            Assert.Null(Nacin.K.GetAttribute<DescriptionAttribute>());
        }
    }
}
