/*
 * Shared helpers and input controls for a Windows Forms program. The static methods format numbers
 * and text into fixed-width columns, parse numbers and times under the current culture, check
 * identification numbers by check digit, measure date spans, serialize objects to XML and read
 * semicolon-separated files into DataTables. The text boxes, combo box and grid use these helpers
 * to normalize their text when focus leaves them. Focus moves by SendKeys sending Tab or
 * Shift+Tab, so it always acts on the control that currently holds focus.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Xml;
using System.Text.RegularExpressions;
using System.Numerics;
using System.Drawing;
using System.Drawing.Text;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Uvijek
{
    public static class AppUtilities
    {
        /// <summary>
        /// Serializes with the argument's runtime type, so a derived object is written with all of
        /// its own public members. The XML is written into a memory buffer and the bytes are
        /// decoded as UTF-8. A null argument throws at GetType.
        /// </summary>
        public static string XmlUString(object xml)
        {
            XmlSerializer serijalizator = new XmlSerializer(xml.GetType());

            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter xw = XmlWriter.Create(ms))
                {
                    serijalizator.Serialize(xw, xml);
                    return System.Text.Encoding.UTF8.GetString(ms.ToArray());
                }
            }
        }

        //provjerava je li valjani GTIN
        public static bool IsValidGtin(string code)
        {
            // Only 8, 12, 13 or 14 digits pass; any other character or length is rejected before
            // the sum. A null code throws from Regex.
            Regex gtinRegex = new Regex(@"^(\d{8}|\d{12,14})$");
            if (!gtinRegex.IsMatch(code)) return false;
            // pad with zeros to lengthen to 14 digits
            code = code.PadLeft(14, '0');

            // After padding, even positions (counted from 0) weigh 3 and odd positions weigh 1,
            // and the check digit sits at odd position 13. Example: 4006381333931 pads to
            // 04006381333931; the even positions sum to 23, times 3 is 69; the odd positions sum
            // to 21; 69 + 21 = 90, which is divisible by 10.
            int ccVal = code.Select((c, i) => (c - '0') * ((i % 2 == 0) ? 3 : 1)).Sum();
            // biti djeljiv s 10
            return (ccVal % 10) == 0;
        }

        /// <summary>
        /// Null, or a value whose text is empty, gives 0. Non-numeric text throws FormatException
        /// from Convert.
        /// </summary>
        public static int ConvertToInt(object vrijednost)
        {
            // A boxed number of any type or a numeric string is converted.
            if (vrijednost != null && vrijednost.ToString() != "") return Convert.ToInt32(vrijednost);
            return 0;
        }
        /// <summary>
        /// Extension on any object. It is true for null and for values whose ToString is empty,
        /// such as DBNull.Value or "". Whitespace counts as not empty.
        /// </summary>
        public static bool Prazno(this object vrijednost)
        {
            if (vrijednost != null && vrijednost.ToString() != "") return false;
            return true;
        }
        /// <summary>
        /// The match ignores case under the current culture. If the font is missing, the name of
        /// the first system family containing "sans" is returned instead.
        /// </summary>
        public static string IsFontInstalled(string name)
        {
            using (InstalledFontCollection fontsCollection = new InstalledFontCollection())
            {
                return fontsCollection.Families.Any(x => x.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase)) ?
                    name :
                  System.Drawing.FontFamily.Families.Where(c => c.Name.ToLower().Contains("sans")).FirstOrDefault().Name;
            }
        }
        /// <summary>
        /// Years, months and days between two dates, with a Croatian text form built by
        /// vratiPeriod.
        /// </summary>
        public struct period
        {
            public int dana;
            public int mjeseci;
            public int godina;
            public string tekst;
        }
        public static period vratiPeriod(DateTime dat1, DateTime dat2)
        {
            period per = new period();
            DateTime kasniji = dat1;
            DateTime raniji = dat2;
            // Arguments may come in either order.
            if (dat2 > dat1)
            {
                raniji = dat1;
                kasniji = dat2;
            }
            // Moves the earlier date into the later date's year. If the earlier date's month and
            // day fall after the later date's, this passes the later date, and the next line takes
            // one year fewer.
            DateTime tmp = raniji.Date.AddYears(kasniji.Year - raniji.Year);
            // A 29 February start date falls on 28 February in a non-leap year.
            if (tmp > kasniji) tmp = raniji.Date.AddYears(kasniji.Year - 1 - raniji.Year);
            // tmp now lies at most one year before the later date, so this difference is the count
            // of whole years.
            per.godina = tmp.Year - raniji.Year;
            per.mjeseci = 0;
            // The loop counts whole months from tmp that do not pass the later date; it always runs
            // once, so the decrement after it undoes the overshoot. Example: tmp 10.01, later date
            // 25.03 gives mjeseci 2 and dana 15; later date 10.03 gives mjeseci 2 and dana 0.
            do
            {
                per.mjeseci++;
            } while (tmp.AddMonths(per.mjeseci) <= kasniji);
            per.mjeseci--;
            tmp = tmp.AddMonths(per.mjeseci);
            // TimeSpan.Days truncates, so a later date carrying a time of day still counts only
            // whole days.
            per.dana = (kasniji - tmp).Days;

            per.tekst = per.godina.ToString();
            // Years ending in 2, 3 or 4 take "godine", except exactly 12, 13 and 14, which fall
            // through to "godina". Example: 22 gives "22 godine, " and 5 gives "5 godina, ".
            if ((per.godina.ToString().EndsWith("2") || per.godina.ToString().EndsWith("3") || per.godina.ToString().EndsWith("4")) &
                !(per.godina == 12 || per.godina == 13 || per.godina == 14)) per.tekst += " godine, ";
            else per.tekst += " godina, ";
            per.tekst += per.mjeseci.ToString();
            // Months use "mjesec" for 1, "mjeseca" for 2 to 4 and "mjeseci" otherwise, giving for
            // example "2 godine, 8 mjeseci, 23 dana".
            if (per.mjeseci == 1) per.tekst += " mjesec, ";
            else if (per.mjeseci >= 2 & per.mjeseci <= 4) per.tekst += " mjeseca, ";
            else per.tekst += " mjeseci, ";
            per.tekst += per.dana.ToString();
            if (per.dana == 1) per.tekst += " dan";
            else per.tekst += " dana";
            return per;
        }
        public static decimal dijeli(decimal broj1, decimal broj2)
        {
            // Any divisor that rounds to zero at 10 decimal places gives 0, so tiny nonzero
            // divisors also yield 0 instead of a huge quotient.
            if (Math.Round(broj2, 10) != 0M) return broj1 / broj2;
            else return 0;
        }


        public static decimal preracunataStopa(decimal stopa)
        {
            // Gives the share of (100 + stopa) that stopa makes up. Example: stopa 25 gives 100 *
            // 25 / 125 = 20.
            return 100 * stopa / (100 + stopa);
        }
        public static bool Mono()
        {
            // Mono exposes the Mono.Runtime type; the .NET Framework does not, so a null lookup
            // means Windows paths are used.
            return System.Type.GetType("Mono.Runtime") != null;
        }

        public static string dir()
        {
            if (Mono()) return "/";
            return "\\";
        }
        public static string dirhome()
        {
            if (Mono()) return "/home/";
            // On Windows this is the root of the current drive, so callers get paths such as
            // "\eureka\...".
            return "\\";
        }

        public static string vratiputanju(string mapa)
        {
            // The dialog's result is not checked. Cancelling leaves SelectedPath at the mapa
            // passed in, so the caller then gets its own folder back.
            FolderBrowserDialog dial = new FolderBrowserDialog();
            dial.Description = "Izaberite mjesto za spremanje kopije";
            dial.ShowNewFolderButton = true;
            dial.SelectedPath = mapa;
            dial.ShowDialog();
            return dial.SelectedPath;
        }

        public static string sredina(string tekst, int duzina)
        {
            // Pads on the left only; an odd remainder is dropped, and text longer than duzina
            // comes back unchanged. Example: "abc" with duzina 10 gives 3 spaces followed by
            // "abc".
            int s = (duzina - tekst.Length) / 2;
            if (s < 0) s = 0;
            return new string(' ', s) + tekst;
        }

        public static void spremiUTXTdatoteku(string datoteka, string tekst)
        {
            // The month is not zero-padded, so the name ends in the year digits followed by 1 to
            // 12 digits of month.
            datoteka = datoteka + "_" + Baze.IMEBAZE + "_" + DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString();
            // AppendText creates the file when it is missing, but the eureka folder must already
            // exist, or a DirectoryNotFoundException is thrown.
            using (StreamWriter file = File.AppendText(dirhome() + "eureka" + dir() + datoteka + ".txt"))
            {
                file.WriteLine(tekst);
                file.Flush();
            }
        }

        //suma kolone u datatableu s provjerom jednog uvjeta
        public static decimal zbrojiKolonuUTablici(DataTable tablica, string kolona, string kolonaUvjeta = "", string uvjet = "")
        {
            decimal suma = 0;
            foreach (DataRow red in tablica.Rows)
            {
                // An empty kolonaUvjeta sums every row. Otherwise the row's text must equal uvjet
                // exactly and case-sensitively. Cells with empty text, which includes DBNull, are
                // skipped.
                if (kolonaUvjeta == "" || red[kolonaUvjeta].ToString() == uvjet)
                    if (red[kolona].ToString() != "") suma = suma + Convert.ToDecimal(red[kolona]);
            }
            return suma;
        }


        public static DataTable selectDataTable(DataTable dt, string uvjet, string sort = "")
        {
            if (dt != null)
            {
                DataRow[] foundRows;
                // uvjet and sort follow DataTable.Select expression syntax. An empty filter
                // returns all rows.
                foundRows = dt.Select(uvjet, sort);
                // Clone copies only the schema. The matching rows are imported as copies, so edits
                // to the result do not touch dt. A null dt is returned as null.
                DataTable dt2 = dt.Clone();
                foreach (DataRow dr in foundRows)
                {
                    dt2.ImportRow(dr);
                }
                return dt2;
            }
            else return dt;
        }

    }

    //rad s tekstom
    #region tekst
    public class Tekst : System.Windows.Forms.UserControl
    {
        public static int PrebrojiLinije(string filepath)
        {
            // Counts line-feed characters, so a last line without a trailing newline is not
            // counted, and a file with only carriage returns gives 0.
            Int32 n, rowcount = 0;
            using (StreamReader r = new StreamReader(filepath))
            while ((n = r.Read()) != -1)
            {
                if (n == 10)
                {
                    rowcount++;
                }
            }

            return rowcount;
        }

        //mijenja ŠĐČĆŽ u [\^]{@
        public static string promijeniSlovaU437(string tekst)
        {
            // The mapping is the exact inverse of promijeniSlovaU852 and slova. A round trip
            // restores the letters, but any of these ten punctuation marks already in the text
            // comes back as a letter.
            string output = "";
            foreach (Char znak in tekst)
            {
                switch (znak)
                {

                    case 'Š':
                        output += "[";
                        break;
                    case 'š':
                        output += "{";
                        break;
                    case 'Đ':
                        output += "\\";
                        break;
                    case 'đ':
                        output += "|";
                        break;
                    case 'Č':
                        output += "^";
                        break;
                    case 'č':
                        output += "~";
                        break;
                    case 'Ć':
                        output += "]";
                        break;
                    case 'ć':
                        output += "}";
                        break;
                    case 'Ž':
                        output += "@";
                        break;
                    case 'ž':
                        output += "`";
                        break;
                    default:
                        output += znak.ToString();
                        break;
                }
            }
            return output;
        }

        //mijenja [\^]{@ u ŠĐČĆŽ
        public static string promijeniSlovaU852(string tekst)
        {
            // Every one of the ten punctuation marks is turned into a letter wherever it appears,
            // including in text that was never encoded.
            string output = "";
            foreach (Char znak in tekst)
            {
                switch (znak)
                {


                    case '[':
                        output += "Š";
                        break;
                    case '{':
                        output += "š";
                        break;
                    case '\\':
                        output += "Đ";
                        break;
                    case '|':
                        output += "đ";
                        break;
                    case '^':
                        output += "Č";
                        break;
                    case '~':
                        output += "č";
                        break;
                    case ']':
                        output += "Ć";
                        break;
                    case '}':
                        output += "ć";
                        break;
                    case '@':
                        output += "Ž";
                        break;
                    case '`':
                        output += "ž";
                        break;
                    default:
                        output += znak.ToString();
                        break;
                }
            }
            return output;
        }

        //zabrani unos svega osim slova i brojeva i prihvati backspace
        public static string tipke(KeyPressEventArgs e)
        {
            // IsLetterOrDigit already covers decimal digits; IsNumber also lets other Unicode
            // numeric characters through. Code 8 is backspace. Setting Handled keeps a rejected
            // key out of the box.
            if (Char.IsLetterOrDigit(e.KeyChar) || Char.IsNumber(e.KeyChar) || e.KeyChar == 8)
            {
                return e.KeyChar.ToString();
            }
            else
            {
                e.Handled = true;
                return String.Empty;
            }
        }
        public static string samobrojevi(KeyPressEventArgs e)
        {
            // Char.IsNumber also accepts numeric characters beyond 0-9, such as superscript
            // digits.
            if (Char.IsNumber(e.KeyChar) || e.KeyChar == 8) return e.KeyChar.ToString();
            else
            {
                e.Handled = true;
                return String.Empty;
            }
        }

        //citav broj je decimalan sa N2 decimale i skrati se od duzine preko duzine
        public static string prikBrojTocka(decimal broj, int duzina, int brojDecimala)
        {
            string posljednji;

            // "N" uses the current culture's group and decimal separators. Zero is written as a
            // bare "0" with no decimals.
            if (broj != 0) posljednji = broj.ToString("N" + brojDecimala.ToString()).PadLeft(duzina, ' ');
            else posljednji = "0".PadLeft(duzina, ' ');
            // Keeps the rightmost duzina characters, so a number wider than the column loses its
            // leading digits. Example: with dot grouping, 1234.5 at width 6 and 2 decimals becomes
            // "234,50".
            return posljednji.Substring(posljednji.Length - duzina);
        }

        public static string prikBrojBezNule(decimal broj, int duzina, int brojDecimala)
        {
            string posljednji;
            if (broj != 0)
                posljednji = broj.ToString("N" + brojDecimala.ToString()).PadLeft(duzina, ' ');
            else posljednji = " ".PadLeft(duzina, ' ');
            return posljednji.Substring(posljednji.Length - duzina);
        }


        public static string prikBroj(decimal broj, int duzina, int brojDecimala, string znak = "")
        {
            string posljednji;
            // The prefix znak goes directly before the digits, and the padding goes before it.
            // prikBroj(0, 1, 0) gives "0", which the text boxes use as their empty value.
            posljednji = (znak + broj.ToString("N" + brojDecimala.ToString())).PadLeft(duzina, ' ');
            return posljednji.Substring(posljednji.Length - duzina);
        }

        public static decimal stringUDecimal(string str)
        {
            try
            {
                // Parses under the current culture. A null string gives 0 from Convert itself, and
                // any text that does not parse gives 0 through the catch.
                return Convert.ToDecimal(str);
            }
            catch (Exception)
            {
                return 0;
            }
        }
        public static decimal timeUDecimal(string str)
        {
            decimal sat = 0;
            // The first two characters are the hours. A one-character string gives 0 hours, and
            // "8:30" reads "8:" as hours, which fails and gives 0.
            if (str.Length > 1) sat = Tekst.stringUDecimal(str.Substring(0, 2));
            // The dot matches any separator, so "08:30", "08.30" and "08,30" all add minutes; 30
            // minutes become 0.5, so "08:30" gives 8.5.
            if (Regex.IsMatch(str, @"^\d{2}.\d{2}$"))
                sat += Tekst.stringUDecimal(str.Substring(3, 2)) / 60;

            return sat;
        }

        //ispusti decimale ako je znamenka nula i desno poravnanje
        public static string prikBrojBezDec(decimal broj, int duzina)
        {
            string posljednji = broj.ToString("N2");
            // Drops ",00" or ".00" when both decimals are zero. Example: 12 gives "12" and 12.5
            // keeps "12,50" (shown with a comma decimal separator).
            if (posljednji.Substring(posljednji.Length - 2, 2) == "00")
            {
                posljednji = posljednji.Substring(0, posljednji.Length - 3);
            }
            posljednji = posljednji.PadLeft(duzina, ' ');
            return posljednji.Substring(posljednji.Length - duzina);
        }

        public static string vratiDioStringa(string str, string poc, string kraj = "")
        {
            int i = 0;
            // j is the index just after the first case-insensitive occurrence of poc. With fewer
            // than two characters after that point, i stays 0 and the result is empty.
            int j = str.ToLower().IndexOf(poc.ToLower(), 0) + poc.Length;
            if (j < str.Length - 1)
            {
                if (kraj == "") i = str.Length;
                else i = str.ToLower().IndexOf(kraj.ToLower(), j);
            }
            // Returns the text between the start marker and the end marker, or the rest of the
            // string when kraj is empty. A missing kraj gives -1 and so an empty result. Example:
            // "Ime: Ana;" with poc "ime: " and kraj ";" gives j 5, i 8 and "Ana".
            if (i > j) return str.Substring(j, i - j);
            else return "";
        }
        //ispisuje desno poravnati broj
        public static string prikbr(string broj1, int duzina, int brojDecimala)
        {
            decimal broj = stringUDecimal(broj1);
            // The custom format has no group separators and at most two decimals, which use the
            // culture's decimal separator. The loop then turns every comma into a dot. Example:
            // "1234,5" under a comma-decimal culture gives "1234.5".
            string posljednji = broj.ToString("##############################0.##").PadLeft(duzina, ' ');
            string rezultat = "";

            foreach (Char znak in posljednji)
            {
                switch (znak)
                {
                    case ',':
                        rezultat += ".";
                        break;
                    default:
                        rezultat += znak.ToString();
                        break;
                }
            }
            // Each comma is replaced by a single dot, so rezultat has the same length as
            // posljednji, and cutting by posljednji's length keeps the rightmost duzina
            // characters.
            return rezultat.Substring(posljednji.Length - duzina);
        }

        //vraca string datuma za servis
        public static string vratiDatum(DateTime dat, bool bezcrta = false)
        {
            // With dashes the format is yyyy-MM-dd. Without dashes the year is not padded, giving
            // yyyyMMdd for four-digit years.
            if (!bezcrta)
                return dat.Year.ToString().PadLeft(4, '0') + "-" + dat.Month.ToString().PadLeft(2, '0') + "-" + dat.Day.ToString().PadLeft(2, '0');
            else return dat.Year.ToString() + dat.Month.ToString().PadLeft(2, '0') + dat.Day.ToString().PadLeft(2, '0');
        }

        //mijenja tocku u zarez
        public static decimal vratiBroj(string broj)
        {
            string izlaz = "";
            foreach (Char znak in broj)
            {
                if (znak == '.')
                    izlaz = izlaz + ",";
                else
                    izlaz = izlaz + znak.ToString();
            }
            // Blank input gives 0. Otherwise the dot-to-comma text is parsed under the current
            // culture, so "12.50" reads as 12.5 only where the comma is the decimal separator.
            if (izlaz.Trim() == "")
            {
                return 0;
            }
            else
            {
                return stringUDecimal(izlaz);
            }
        }

        //vraca string predane duzine
        public static string vratiTekst(string tekst, int duzina, bool desno = false, char znak = ' ')
        {
            //svakako mora biti barem jedan prazan znak
            if (tekst == null) tekst = "";
            // The added space keeps at least one blank after the text when it fits. Example: "ab"
            // at width 5 gives "ab" plus three spaces; with desno it gives two spaces, "ab" and
            // one trailing space. Longer text is cut to its first duzina characters in both modes.
            tekst = tekst.Trim() + " ";

            if (desno) return tekst.PadLeft(duzina, znak).Substring(0, duzina);
            else return tekst.PadRight(duzina, znak).Substring(0, duzina);

        }

        //mijenja [\^]{@ u ŠĐČĆŽ
        public static string slova(string tekst)
        {
            // Gives the same mapping as promijeniSlovaU852; only the order of the cases differs.
            string output = "";
            foreach (Char znak in tekst)
            {
                switch (znak)
                {


                    case '[':
                        output += "Š";
                        break;
                    case ']':
                        output += "Ć";
                        break;
                    case '{':
                        output += "š";
                        break;
                    case '}':
                        output += "ć";
                        break;

                    case '@':
                        output += "Ž";
                        break;
                    case '`':
                        output += "ž";
                        break;
                    case '~':
                        output += "č";
                        break;
                    case '^':
                        output += "Č";
                        break;

                    case '\\':
                        output += "Đ";
                        break;
                    case '|':
                        output += "đ";
                        break;
                    default:
                        output += znak.ToString();
                        break;
                }
            }
            return output;
        }
        public static DateTime vratiZadnjiDanUMjesecu(int godina, int mjesec)
        {
            // Builds day.month.year text and parses it under the current culture, so the result
            // depends on a culture that reads day first with dots. Month 4 gives day 30.
            return Convert.ToDateTime(DateTime.DaysInMonth(godina, mjesec).ToString() + "." + mjesec.ToString() + "." + godina.ToString());
        }

        //prima stream
        public static DataTable csvUDataTable(Stream fileName)
        {
            // Columns are unnamed, so DataTable names them Column1, Column2 and so on, and every
            // value is a string. Disposing the reader also closes the stream passed in.
            var dt = new DataTable();

            var rows = new List<List<string>>();
            using (var csvreader = new StreamReader(fileName))
            {
                while (csvreader.ReadLine() is string lineFromFile)
                {
                    // Lines without a semicolon are skipped. Fields are split at every semicolon,
                    // with no quoting, so "a;b;" gives three fields: "a", "b" and "".
                    if (lineFromFile.Contains(";"))
                    {
                        List<string> values = new List<string>();
                        string polje = "";
                        foreach (char znak in lineFromFile)
                        {
                            if (znak != ';') polje += znak.ToString();
                            else
                            {
                                values.Add(polje);
                                polje = "";
                            }
                        }
                        values.Add(polje);
                        rows.Add(values);
                    }
                }
            }

            // An empty file, or one without any semicolon, leaves rows empty and gives an empty table.
            for (int i = 0; rows.Count > 0 && i < rows[0].Count; i++)
            {
                dt.Columns.Add();
            }

            // The column count comes from the first kept row. Rows with fewer fields leave the
            // remaining cells DBNull.
            for (int i = 0; i < rows.Count; i++)
            {
                DataRow dr = dt.NewRow();
                for (int j = 0; j < rows[i].Count; j++)
                {
                    dr[j] = rows[i][j];
                }
                dt.Rows.Add(dr);
            }

            return dt;
        }

        //prima file u nekom folderu isto sto i gore
        public static DataTable csvUDataTable(string fileName)
        {
            // Parses the same way as the Stream overload, but opens the file from a path.
            var dt = new DataTable();
            var rows = new List<List<string>>();

            using (var csvreader = new StreamReader(fileName))
            {
                while (csvreader.ReadLine() is string lineFromFile)
                {
                    if (lineFromFile.Contains(";"))
                    {
                        List<string> values = new List<string>();
                        string polje = "";
                        foreach (char znak in lineFromFile)
                        {
                            if (znak != ';') polje += znak.ToString();
                            else
                            {
                                values.Add(polje);
                                polje = "";
                            }
                        }
                        values.Add(polje);
                        rows.Add(values);
                    }
                }
            }

            for (int i = 0; rows.Count > 0 && i < rows[0].Count; i++)
            {
                dt.Columns.Add();
            }

            for (int i = 0; i < rows.Count; i++)
            {
                DataRow dr = dt.NewRow();
                for (int j = 0; j < rows[i].Count; j++)
                {
                    dr[j] = rows[i][j];
                }
                dt.Rows.Add(dr);
            }
            return dt;

        }
    }
    #endregion
    //moduli za provjeru kontrolnih brojeva
    #region kontrolni brojevi

    public class kontrolniBroj
    {
        public static bool ISO7064(string abroj)
        {

            // Empty text, or text made only of dots, passes without checking. Any non-digit
            // character elsewhere throws FormatException from Convert.
            if (!string.IsNullOrEmpty(abroj) & abroj != new string('.', abroj.Length))
            {
                int a = 10;
                // Runs over every digit except the last: add the digit to a, reduce mod 10 with 0
                // becoming 10, double, reduce mod 11. Example: a first digit 1 gives 11, then 1,
                // then 2, then 2.
                for (int i = 0; i < abroj.Length - 1; i++)
                {
                    a = Convert.ToInt32(abroj.Substring(i, 1)) + a;
                    int b = a / 10;
                    a = a - b * 10;
                    if (a == 0) a = 10;
                    a = a * 2;
                    b = a / 11;
                    a = a - b * 11;
                }
                // The check digit is 11 minus the final a, with 10 written as 0. A mismatch shows
                // a message box before returning false.
                a = 11 - a;
                if (a == 10) a = 0;
                if (a != Convert.ToInt32(abroj.Substring(abroj.Length - 1, 1)))
                {
                    MessageBox.Show("OIB ne prolazi kontrolu!");
                    return false;
                }
            }
            return true;
        }

        public static bool provjeriIBAN(string abroj)
        {

            if (abroj.Trim() != "")
            {
                // Blank text passes. Otherwise only 21 characters are accepted.
                if (abroj.Length != 21)
                    return false;
                else
                {
                    BigInteger bi;
                    // The 17 characters after the country and check digits are followed by the
                    // fixed digits. Text that is not numeric makes TryParse fail, which leaves bi
                    // at 0 and the expected check at 98.
                    BigInteger.TryParse(abroj.Substring(4, 17) + "172700", out bi);
                    bi = bi % 97;
                    bi = 98 - bi;
                    string kontrolni;
                    // 98 minus the remainder, written with two digits, must equal characters 3 and
                    // 4 of the input.
                    if (bi < 10) kontrolni = "0" + bi.ToString(); else kontrolni = bi.ToString();
                    if (kontrolni == abroj.Substring(2, 2)) return true; else return false;
                }
            }
            return true;
        }

        public static bool provjeriSifruOpcine(string abroj)
        {
            if (abroj != "")
            {
                // Skips the first character and keeps the next four; the input needs at least five
                // characters. The first three kept digits are weighted 4, 3 and 2, and the fourth
                // is the check. Example: "01236" keeps 1236; 4 + 6 + 6 = 16, remainder 5, check 11
                // - 5 = 6, which matches.
                abroj = abroj.Substring(1, 4);
                int a = Convert.ToInt16(abroj.Substring(0, 1)) * 4 + Convert.ToInt16(abroj.Substring(1, 1)) * 3 + Convert.ToInt16(abroj.Substring(2, 1)) * 2;
                a = 11 - (a % 11);

                string kontrolna = "";
                // Remainder 1 would give check 10, which is never accepted; it is checked through
                // kontrolna staying empty.
                if (a == 0) return false;
                else
                {
                    // A sum remainder of 10 gives a = 1, whose check digit is written as 0.
                    if (a == 1) kontrolna = "0";
                    if (a > 1 & a < 11) kontrolna = a.ToString();
                    if (kontrolna == abroj.Substring(3, 1)) return true; else return false;
                }
            }
            else return true;
        }

        public static bool provjeriJMBG(string abroj)
        {
            if (abroj != "")
            {
                // An empty string passes. Blank but non-empty text trims to under 13 characters
                // and fails. MOD11JMB gets the untrimmed text.
                if (abroj.Trim().Length < 13) return false;
                else return MOD11JMB(abroj);
            }
            return true;
        }

        //jmbg,jmbp
        public static bool MOD11JMB(string abroj)
        {
            int i = 1;
            int a = 0;
            // Weights run from the rightmost digit as 1, 2, 3, 4, 5, 6, 7, then repeat from 2. The
            // check digit takes weight 1, so the weighted sum including it must be divisible by
            // 11.
            for (int j = abroj.Length - 1; j >= 0; j--)
            {
                a = a + (Convert.ToInt32(abroj.Substring(j, 1)) * i);
                if ((i = i + 1) == 8) i = 2;
            }
            if (a % 11 == 0) return true;
            else return false;
        }

        public static bool MOD11P7(string abroj)
        {
            int i = 2;
            int a = 0;
            int b;

            // The last digit is the check. The digits before it take weights 2 to 7 from the
            // right, repeating. Remainder 0 gives check 5, 1 gives 0, and any other remainder r
            // gives 11 - r. Example: "12?" gives 2*2 + 1*3 = 7, so "124" passes.
            for (int j = abroj.Length - 2; j >= 0; j--)
            {
                a = a + Convert.ToInt32(abroj.Substring(j, 1)) * i;
                if ((i = i + 1) == 8) i = 2;
            }
            a = a % 11;
            b = 11 - a;
            if (a == 0) b = 5;
            if (a == 1) b = 0;
            if (b.ToString() == abroj.Substring(abroj.Length - 1, 1)) return true; else return false;
        }

        public static bool MOD10ZB(string abroj)
        {
            int i = 1;
            int a = 0;
            // Weights alternate 1, 2 from the second-last digit. The check is the sum mod 10
            // itself, with no complement. Example: "12?" gives 2*1 + 1*2 = 4, so "124" passes.
            for (int j = abroj.Length - 2; j >= 0; j--)
            {
                a = a + Convert.ToInt32(abroj.Substring(j, 1)) * i;
                if (i == 1) i = 2; else i = 1;
            }
            a = a % 10;
            if (a.ToString() == abroj.Substring(abroj.Length - 1, 1)) return true; else return false;
        }

        public static bool MOD11INI(string abroj)
        {
            // Blank text passes. Weights rise 2, 3, 4 and so on without wrapping. Remainders 0 and
            // 1 give check 0. Example: "987?" gives 14 + 24 + 36 = 74, remainder 8, check 3.
            if (abroj.Trim() == "") return true;
            int i = 2;
            int a = 0;
            for (int j = abroj.Length - 2; j >= 0; j--)
            {
                a = a + Convert.ToInt32(abroj.Substring(j, 1)) * i;
                i++;
            }
            a = a % 11;
            int b = 11 - a;
            if (!(a > 1)) b = 0;
            if (b.ToString() == abroj.Substring(abroj.Length - 1, 1)) return true; else return false;
        }

        public static bool MODUL10(string abroj)
        {
            int i = 2;
            int a = 0;
            // Luhn-style check: weights alternate 2, 1 from the second-last digit, and each
            // product adds its digit sum. Example: "7?" gives 7 * 2 = 14, which adds 1 + 4 = 5, so
            // the check is 10 - 5 = 5 and "75" passes.
            for (int j = abroj.Length - 2; j >= 0; j--)
            {
                int b = Convert.ToInt32(abroj.Substring(j, 1)) * i;
                foreach (char c in b.ToString())
                {
                    a += c - '0';
                }
                if (i == 1) i = 2; else i = 1;
            }
            a = a % 10;
            int konStav = 10 - a;
            if (konStav == 10) konStav = 0;
            if (konStav.ToString() == abroj.Substring(abroj.Length - 1, 1)) return true; else return false;
        }

        public static bool MODUL10MODUL11(string abroj)
        {
            // The second-last digit must be a MODUL10 check over the digits before it. The last
            // digit is then a mod-11 check over the digits before both checks.
            if (!MODUL10(abroj.Substring(0, abroj.Length - 1))) return false;
            int i = 2;
            int a = 0;
            // Weights 2 to 6 repeat from the right. Remainder 0 fails outright, and 1 gives check
            // 0. Example: "125" passes MODUL10, then 1 * 2 = 2 gives check 9, so "1259" passes.
            for (int j = abroj.Length - 3; j >= 0; j--)
            {
                a = a + Convert.ToInt32(abroj.Substring(j, 1)) * i;
                if ((i = i + 1) == 7) i = 2;
            }
            a = a % 11;
            if (a == 0) return false;
            int konStav = 11 - a;
            if (a == 1) konStav = 0;
            if (konStav.ToString() == abroj.Substring(abroj.Length - 1, 1)) return true; else return false;

        }
    }
    #endregion

    public static class EnumExtensions
    {
        public static T GetAttribute<T>(this Enum value) where T : Attribute
        {
            var type = value.GetType();
            // Looks up the enum member by its name and returns its first attribute of type T,
            // without inheritance, or null when it has none.
            var memberInfo = type.GetMember(value.ToString());
            var attributes = memberInfo[0].GetCustomAttributes(typeof(T), false);
            return attributes.Count() < 1 ? null : (T)attributes[0];
        }

        public static string ToName(this Enum value)
        {
            // Returns the member's Description text, or an empty string when it has no
            // DescriptionAttribute.
            var attribute = value.GetAttribute<DescriptionAttribute>();
            return attribute == null ? "" : attribute.Description;
        }
    }

    //text box za unos vremena
    #region TimeTextBox

    public class timeTextBox : myTextBox
    {
        public timeTextBox()
        {
            // Five characters fit the hh:mm form that OnLeave accepts.
            MaxLength = 5;
        }
        protected override void OnLeave(EventArgs e)
        {
            Text = Text.Trim();
            // An empty box becomes "0"; a single character or an h?mm form gets a leading zero.
            // Example: "9:30" becomes "09:30" and "7" becomes "07".
            if (Text.Trim() == "") Text = Tekst.prikBroj(0, 1, 0);
            if (Regex.IsMatch(Text, @"^\d{1}.\d{2}$") || Text.Length < 2) Text = "0" + Text;
            var ispravno = true;
            // The box is valid when it holds one or two characters under 24, or two digits, any
            // separator and two digits with hours under 24 and minutes under 60. Example: "25" and
            // "12:75" are rejected.
            if (Text.Length <= 2 & Tekst.stringUDecimal(Text) < 24) { }
            else if (Text.Length > 2 & Regex.IsMatch(Text, @"^\d{2}.\d{2}$"))
                if (Tekst.stringUDecimal(Text.Substring(0, 2)) < 24 & Tekst.stringUDecimal(Text.Substring(3, 2)) < 60) { }

                else ispravno = false;
            else ispravno = false;
            // When the text is invalid, base.OnLeave is skipped and focus stays with the text
            // selected, so Leave handlers run only for a valid time.
            if (ispravno) base.OnLeave(e);
            else
            {
                Focus();
                SelectAll();
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // The base myTextBox turns Enter into Tab first. Only digits, backspace and the
            // separators : . , are let through.
            base.OnKeyPress(e);
            string kc = e.KeyChar.ToString();
            if (char.IsDigit(e.KeyChar) || e.KeyChar == 8 || kc == ":" || kc == "." || kc == ",") { }
            else
            {
                e.Handled = true;
                return;
            }
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                SendKeys.Send("+{TAB}");
                e.Handled = true;
            }

        }

        public decimal DecimalValue
        {
            // Example: "08:30" gives 8.5 hours.
            get { return Tekst.timeUDecimal(Text); }
        }
    }
    #endregion

    //base je combo za klase u buduce
    #region myCombo
    public class myComboBox : ComboBox
    {
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Up moves focus to the previous control and Enter to the next, through Shift+Tab and
            // Tab. base.OnKeyDown is not called here.
            if (e.KeyCode == Keys.Up)
            {
                SendKeys.Send("+{TAB}");
                e.Handled = true;
            }
            if (e.KeyCode == Keys.Return)
            {
                SendKeys.Send("{TAB}");
                e.Handled = true;
            }
        }
    }
    #endregion

    //baza za text box
    #region myTextBox
    public class myTextBox : TextBox
    {
        protected override void OnEnter(EventArgs e)
        {
            // Selecting everything on entry makes the first keystroke replace the old value.
            SelectAll();
            base.OnEnter(e);
        }
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Enter moves to the next control and '&' is swallowed; KeyPress subscribers see every
            // key.
            if (e.KeyChar == '\r' || e.KeyChar == '&')
            { if (e.KeyChar == '\r') SendKeys.Send("{TAB}"); e.Handled = true; }
            base.OnKeyPress(e);
        }


        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                SendKeys.Send("+{TAB}");
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

    }
    #endregion



    //masked text box za unos datuma
    #region dateMaskedTextBox
    public class dateMaskedTextBox : MaskedTextBox
    {
        /// <summary>
        /// Records whether the first mouse release since entering has already selected all, so
        /// later clicks can place the caret. dtb_Leave resets it.
        /// </summary>
        bool selected;
        public dateMaskedTextBox()
        {
            MouseUp += dtb_MouseUp;
            Leave += dtb_Leave;
            // In a mask '.' is the decimal placeholder and shows the current culture's decimal
            // separator, so the separators displayed depend on culture.
            Mask = "##.##.####";
        }



        protected override void OnGotFocus(EventArgs e)
        {
            SelectAll();
            base.OnGotFocus(e);
        }
        void dtb_MouseUp(object sender, EventArgs e)
        {
            if (!selected)
            {
                // The click that gives focus would otherwise place the caret and undo the
                // selection made in OnGotFocus.
                SelectAll();
                selected = true;
            }
        }

        void dtb_Leave(object sender, System.EventArgs e)
        {
            selected = false;
        }
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r' || e.KeyChar == '&')
            {
                if (e.KeyChar == '\r') SendKeys.Send("{TAB}");
                e.Handled = true;
            }
            base.OnKeyPress(e);
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                SendKeys.Send("+{TAB}");
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            DateTime res;
            // Parses under the current culture and rewrites a valid date as dd.MM.yyyy. Text that
            // does not parse is cleared with a beep and focus is taken back, unless it equals the
            // literal below. base.OnLeave runs in both cases.
            if (DateTime.TryParse(this.Text, out res))
                this.Text = res.ToString("dd.MM.yyyy");
            else
              if (Text != "  ,  ,")
            {
                Console.Beep();
                Text = "";
                Focus();
            }
            base.OnLeave(e);
        }

        public DateTime Date
        {
            get
            {
                DateTime res;
                // Unparseable text gives DateTime.MinValue, so callers test against it for a
                // missing date.
                if (DateTime.TryParse(this.Text, out res))
                    return res;
                else
                    return DateTime.MinValue;
            }
        }
    }
    #endregion

    #region numericTextBox
    public class NumericTextBox : TextBox
    {
        bool allowSpace = false;

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            SelectAll();
        }
        protected override void OnLeave(EventArgs e)
        {
            // Empty text becomes "0" before formatting. If parsing throws, for example on a lone
            // minus sign or on decimals when Decimala is 0, focus is taken back and base.OnLeave
            // is skipped.
            if (Text.Trim() == "") Text = Tekst.prikBroj(0, 1, 0);
            try
            {
                if (FormatirajKodIzlaza)
                {

                    // Example: with Decimala 2 under dot grouping and comma decimals, "1234,5"
                    // becomes "1.234,50". With Decimala 0 the text is rewritten as a plain integer
                    // without separators.
                    if (Decimala > 0)
                        Text = Convert.ToDecimal(Text).ToString("N" + Decimala.ToString());
                    else Text = Convert.ToInt64(Text).ToString();
                }
                base.OnLeave(e);
            }
            catch (Exception) { Focus(); }

        }



        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // Separators come from the current culture, so the accepted keys change with regional
            // settings. Position and count are not checked here; OnLeave catches malformed text.
            var nfi = CultureInfo.CurrentCulture.NumberFormat;
            string decimalSeparator = nfi.NumberDecimalSeparator;
            string groupSeparator = nfi.NumberGroupSeparator;
            string negativeSign = nfi.NegativeSign;

            string keyInput = e.KeyChar.ToString();

            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                SendKeys.Send("{TAB}");
            }
            else
            if (char.IsDigit(e.KeyChar))
            {
                // Digits are OK
            }
            else if (keyInput.Equals(decimalSeparator) || keyInput.Equals(groupSeparator) ||
             keyInput.Equals(negativeSign))
            {
                // Decimal separator is OK
                // To znaci ili tocka ili zarez prema zoni
            }
            else if (e.KeyChar == '\b')
            {
                // Backspace key is OK
            }
            else if (allowSpace && e.KeyChar == ' ')
            {
                // Space key is OK
            }
            else
            {

                e.Handled = true;
            }
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                SendKeys.Send("+{TAB}");
                e.Handled = true;
            }
        }

        public virtual int IntValue
        {
            get
            {
                int result;
                // Returns a value only when Decimala is 0 and the text is a plain Int32; text with
                // group separators or too large for Int32 gives 0.
                if (Decimala == 0 && Int32.TryParse(this.Text, out result))
                    return result;
                else
                    return 0;
            }
            set
            {
                try
                {
                    this.Text = value.ToString();
                    SelectAll();
                }

                catch (Exception)
                {

                }
            }
        }
        public decimal DecimalValue
        {
            get { return Tekst.stringUDecimal(Text); }
            set
            {
                try
                {
                    // Writes the value with Decimala decimal places and selects it, so the next
                    // keystroke replaces it.
                    Text = value.ToString("N" + Decimala.ToString());
                    SelectAll();
                }
                catch (Exception)
                {


                }
            }
        }


        public bool AllowSpace
        {
            get { return allowSpace; }
            set { allowSpace = value; }
        }



        /// <summary>
        /// Number of decimals used by OnLeave, DecimalValue and IntValue. The default 0 makes the
        /// box integer-only on leave.
        /// </summary>
        public virtual int Decimala
        {
            get;
            set;
        } = 0;

        /// <summary>
        /// When false, OnLeave keeps the typed text as it is and only fills an empty box with "0".
        /// </summary>
        public virtual bool FormatirajKodIzlaza
        {
            get;
            set;
        } = true;

    }

    #endregion

    //datagridview sa enterom
    #region edit DataGridView
    public class dgvEdit : DataGridView
    {

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Masking with KeyCode strips modifiers, so Shift+Enter and Ctrl+Enter also toggle
            // editing. This override catches Enter while the cell's editing control has focus.
            Keys key = (keyData & Keys.KeyCode);
            if (key == Keys.Return)
            {
                // Enter ends editing, or starts it on a cell that is not being edited, instead of
                // moving to the next row.
                if (IsCurrentCellInEditMode)
                    EndEdit();
                else
                    BeginEdit(false);
                return true;
            }
            else
            {
                return base.ProcessDialogKey(keyData);
            }
        }

        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            // Handles Enter when the grid itself has focus, using the same toggle as
            // ProcessDialogKey.
            if (e.KeyCode == Keys.Return)
            {
                if (IsCurrentCellInEditMode)
                    EndEdit();
                else
                    BeginEdit(false);
                return true;
            }
            else
            {
                return base.ProcessDataGridViewKey(e);
            }
        }



    }
    #endregion
}
