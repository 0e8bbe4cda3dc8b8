/*
 * Exercises the WinForms side of Uvijek: picking a database and schema in the IzaberiBazu dialog,
 * the PostgreSQL install check and its dialog, place and county combo boxes filled from a fresh
 * database, the custom text boxes and grids, the combo filling helpers and the PDF or printer
 * choice. Small nested subclasses expose protected handlers (OnLeave, OnKeyPress,
 * ProcessDataGridViewKey), so a test can fire focus loss and key presses without real input.
 * Dialog tests arm Pomoc.UDijalogu before the call that shows the modal form, so their clicks run
 * inside its message loop. Several tests set the static Baze.IMEBAZE and clear it at the end,
 * which works because parallel runs are turned off in Pomoc.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Uvijek;
using Xunit;

namespace uvj.Tests
{
    public class FormeTests
    {
        /// <summary>
        /// Makes the protected OnLeave and OnKeyPress of timeTextBox callable, so the test can
        /// simulate leaving the field and typing a key; the next three wrappers do the same with
        /// just the handlers their tests use.
        /// </summary>
        class Vrijeme : timeTextBox { public void Izlaz() => OnLeave(EventArgs.Empty); public void Tipka(KeyPressEventArgs e) => OnKeyPress(e); }
        class Broj : NumericTextBox { public void Izlaz() => OnLeave(EventArgs.Empty); public void Tipka(KeyPressEventArgs e) => OnKeyPress(e); }
        class Datum : dateMaskedTextBox { public void Izlaz() => OnLeave(EventArgs.Empty); }
        class Tekstic : myTextBox { public void Tipka(KeyPressEventArgs e) => OnKeyPress(e); }
        /// <summary>
        /// ProcessDataGridViewKey returns true when the grid treats the key as handled, which is
        /// what the grid test checks for Return on both grid types.
        /// </summary>
        class Unos : dgvEdit { public bool Tipka(Keys k) => ProcessDataGridViewKey(new KeyEventArgs(k)); }
        class Enter : dgvEnter { public bool Tipka(Keys k) => ProcessDataGridViewKey(new KeyEventArgs(k)); }

        /// <summary>
        /// G carries a Description and K has none, so the combo test can check that puniComboEnum
        /// shows "Gotovina" for G and falls back to the member name "K".
        /// </summary>
        enum Nacin { [Description("Gotovina")] G = 1, K = 2 }

        /// <summary>
        /// Takes row i of a combo's DataSource, which the combo helpers are expected to fill with a
        /// DataTable; the cast throws if it holds anything else.
        /// </summary>
        static DataRow Red(object izvor, int i) => ((DataTable)izvor).Rows[i];

        [Fact]
        public void BiranjeBazeIShemeKrozDijalog()
        {
            // NovaBaza drops and recreates the database, so the run starts from an empty one; the
            // second database exists only so the dialog lists more than one entry.
            string baza = Pomoc.NovaBaza("uvj_izbor");
            Pomoc.NovaBaza("uvj_izbor_drugi");
            string veza = Pomoc.Veza(baza);
            // Two schemas, one of them commented, give vratiSheme and vratiOpisSheme something to
            // list and describe before the dialog is driven.
            Assert.True(Baze.npgsql("CREATE SCHEMA trgovina; CREATE SCHEMA trgovina_2; COMMENT ON SCHEMA trgovina_2 IS 'Druga trgovina'", veza));
            Assert.Equal(new[] { "trgovina", "trgovina_2" }, Baze.vratiSheme(baza).Rows.Cast<DataRow>().Select(r => r["Naziv"].ToString()).OrderBy(x => x));
            Assert.Equal("Druga trgovina", Baze.vratiOpisSheme(baza, "trgovina_2"));

            string[] baze = null, sheme = null;
            // UDijalogu only arms a timer; this lambda runs later, once birajBazu below shows
            // IzaberiBazu modally, and it copies the grid contents into baze and sheme for checks
            // after the dialog closes.
            Pomoc.UDijalogu<IzaberiBazu>(f =>
            {
                var dgvBaze = Pomoc.Kontrola<DataGridView>(f, "dgvBaze");
                var dgvSheme = Pomoc.Kontrola<DataGridView>(f, "dgvSheme");
                baze = dgvBaze.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Baza"].Value.ToString()).ToArray();
                // Selecting the row in the database grid is expected to load that database's
                // schemas into dgvSheme, which is why sheme is read after this line.
                dgvBaze.CurrentCell = dgvBaze.Rows.Cast<DataGridViewRow>().First(r => r.Cells["Baza"].Value.ToString() == baza).Cells[0];
                sheme = dgvSheme.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["Shema"].Value.ToString()).ToArray();
                dgvSheme.CurrentCell = dgvSheme.Rows.Cast<DataGridViewRow>().First(r => r.Cells["Shema"].Value.ToString() == "trgovina_2").Cells[0];
                Pomoc.Kontrola<Button>(f, "btnOdaberi").PerformClick();
            });
            // birajBazu shows the dialog and returns true because btnOdaberi was clicked; the
            // choice lands in the static IMEBAZE, IMESHEME and OPISSHEME.
            Assert.True(Baze.birajBazu("trgovina"));
            Assert.Contains(baza, baze);
            Assert.Contains("uvj_izbor_drugi", baze);
            // template1 exists on any PostgreSQL server, yet it must not appear among the offered
            // databases.
            Assert.DoesNotContain("template1", baze);
            Assert.Equal(new[] { "trgovina", "trgovina_2" }, sheme.OrderBy(x => x));
            Assert.Equal(baza, Baze.IMEBAZE);
            Assert.Equal("trgovina_2", Baze.IMESHEME);
            Assert.Equal("Druga trgovina", Baze.OPISSHEME);

            // Closing without choosing makes birajBazu return false and leaves the earlier schema
            // choice in place; IMEBAZE is reset afterwards so later tests do not inherit this
            // database.
            Pomoc.UDijalogu<IzaberiBazu>(f => f.Close());
            Assert.False(Baze.birajBazu("trgovina"));
            Assert.Equal("trgovina_2", Baze.IMESHEME);
            Baze.IMEBAZE = null;
        }

        [Fact]
        public void ProvjeraInstalacijePostgresqla()
        {
            // provjeriPostgresqlInstall reports true while IsSoftwareInstalled finds nothing under
            // either the x86 or the x64 view, so the test expects the two checks to disagree here.
            Assert.True(BAZA.provjeriPostgresqlInstall());
            Assert.False(Program.IsSoftwareInstalled("postgreSQL", Program.ProgramVersion.x86));
            Assert.False(Program.IsSoftwareInstalled("postgreSQL", Program.ProgramVersion.x64));
            // Armed before InstalirajPostgresql shows the dialog on the next line; pressing
            // btnOdustani there makes it return false.
            Pomoc.UDijalogu<PrinterSelection.InstalirajPostgresql>(f => Pomoc.Kontrola<Button>(f, "btnOdustani").PerformClick());
            Assert.False(BAZA.InstalirajPostgresql());

            // the install button starts the installer chosen and waits for it to end
            string instalacija = System.IO.Path.GetTempPath() + "uvj-instalacija.sh", gotovo = instalacija + ".gotovo";
            // The marker file is written only after the one-second sleep, so finding it right
            // after the call shows the process had finished before InstalirajPostgresql returned.
            System.IO.File.WriteAllText(instalacija, "#!/bin/sh\nsleep 1\ntouch " + gotovo + "\n");
            // Removes a marker left by an earlier run; otherwise the final Exists check could pass
            // without the script running.
            System.IO.File.Delete(gotovo);
            // The script has to be executable to be started as a program.
            Process.Start("chmod", "+x " + instalacija).WaitForExit();
            Pomoc.UDijalogu<PrinterSelection.InstalirajPostgresql>(dijalog =>
            {
                // Runs once the install dialog is up and arms a second timer for the open-file
                // dialog that btnInstaliraj shows; that dialog is matched by its type name
                // DialogForm.
                Pomoc.UDijalogu<Form>(f =>
                {
                    // The editable combo box is the file-name field; entering the script path and
                    // pressing Open chooses it as the installer.
                    f.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = instalacija;
                    f.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                }, f => f.GetType().Name == "DialogForm");
                // Clicked only after the second timer is armed, so the open-file dialog it brings
                // up is answered by the handler above.
                Pomoc.Kontrola<Button>(dijalog, "btnInstaliraj").PerformClick();
            });
            Assert.True(BAZA.InstalirajPostgresql());
            Assert.True(System.IO.File.Exists(gotovo));
        }

        [Fact]
        public void MjestaIZupanijeUKombiniranimPoljima()
        {
            // IMEBAZE points the BAZA table helpers at the new database; their provjeri calls must
            // leave adresar.mjesto filled, since the counts below depend on that data.
            string baza = Pomoc.NovaBaza("uvj_mjesta");
            Baze.IMEBAZE = baza;
            BAZA.grupapartnera().provjeri();
            BAZA.partneri().provjeri();
            string veza = Pomoc.Veza(baza);
            using (var forma = new Form())
            {
                var mjesta = new ComboBox();
                var zupanije = new ComboBox();
                forma.Controls.Add(mjesta);
                forma.Controls.Add(zupanije);
                // The combo boxes sit on a shown form so they are filled as they would be in the
                // application.
                forma.Show();
                // comboMjesto returns the box it filled; the counts 128 and 21 and the first entry
                // "Bakar  51222" (name, two spaces, postal code) pin both the seeded data and the
                // display format.
                Assert.Same(mjesta, Partneri.comboMjesto(veza, mjesta));
                Assert.Equal(128, mjesta.Items.Count);
                Assert.Equal("Bakar  51222", mjesta.Text);
                Partneri.comboZupanija(veza, zupanije);
                Assert.Equal(21, zupanije.Items.Count);
            }
            // Looks up Split's id directly so the two single-value lookups below can be checked
            // against known data.
            int split = Convert.ToInt32(Baze.npgsqlScalar("SELECT mjestoid FROM adresar.mjesto WHERE naziv='Split'", veza));
            // Both lookups return BSTR pointers that the caller owns, so they are read with
            // PtrToStringBSTR and then released with FreeBSTR.
            IntPtr zupanija = Partneri._zupanija(veza, split), posta = Partneri._postanskiBroj(veza, split);
            Assert.Equal("Splitsko dalmatinska županija", Marshal.PtrToStringBSTR(zupanija));
            Assert.Equal("21000", Marshal.PtrToStringBSTR(posta));
            Marshal.FreeBSTR(zupanija);
            Marshal.FreeBSTR(posta);
            Baze.IMEBAZE = null;
        }

        [Fact]
        public void KontroleZaUnos()
        {
            // hr-HR uses a comma for decimals and a dot for thousands, which the expected strings
            // such as "1.234,50" rely on.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("hr-HR");
            using (var forma = new Form())
            {
                // The starting texts are raw input; each control reformats its own text when Izlaz
                // raises OnLeave.
                var vrijeme = new Vrijeme { Text = "9:30" };
                // Decimala = 2 gives two decimal places, so "1234,5" becomes "1.234,50" after the
                // box is left.
                var broj = new Broj { Decimala = 2, Text = "1234,5" };
                var datum = new Datum { Text = "99999999" };
                var tekst = new Tekstic();
                forma.Controls.AddRange(new Control[] { vrijeme, broj, datum, tekst });
                forma.Show();

                // On leave "9:30" becomes "09:30", and DecimalValue gives the time in hours: 9 +
                // 30/60 = 9.5.
                vrijeme.Izlaz();
                Assert.Equal("09:30", vrijeme.Text);
                Assert.Equal(9.5m, vrijeme.DecimalValue);
                // "25" is left as typed rather than turned into a time; a letter key is swallowed
                // by marking it Handled.
                vrijeme.Text = "25";
                vrijeme.Izlaz();
                Assert.Equal("25", vrijeme.Text);
                var slovo = new KeyPressEventArgs('a');
                vrijeme.Tipka(slovo);
                Assert.True(slovo.Handled);

                broj.Izlaz();
                Assert.Equal("1.234,50", broj.Text);
                Assert.Equal(1234.5m, broj.DecimalValue);
                // An empty box turns into zero, shown with the two configured decimals.
                broj.Text = "";
                broj.Izlaz();
                Assert.Equal("0,00", broj.Text);
                var znak = new KeyPressEventArgs('x');
                broj.Tipka(znak);
                Assert.True(znak.Handled);
                // The comma, the hr-HR decimal separator, gets through while a letter such as x is
                // blocked.
                var zarez = new KeyPressEventArgs(',');
                broj.Tipka(zarez);
                Assert.False(zarez.Handled);

                // "99999999" is no valid date, so leaving gives DateTime.MinValue and leaves only
                // separators and spaces in the mask, which Replace and Trim strip before the
                // comparison.
                datum.Izlaz();
                Assert.Equal(DateTime.MinValue, datum.Date);
                Assert.Equal("", datum.Text.Replace(",", "").Trim());
                // The digits fill the mask as day, month and year joined by commas, as the
                // expected DateTime confirms.
                datum.Text = "01022026";
                datum.Izlaz();
                Assert.Equal("01,02,2026", datum.Text);
                Assert.Equal(new DateTime(2026, 2, 1), datum.Date);

                // myTextBox swallows & by marking it handled, while an ordinary letter still
                // reaches KeyPress subscribers.
                var ampersand = new KeyPressEventArgs('&');
                tekst.Tipka(ampersand);
                Assert.True(ampersand.Handled);
                char primljeno = ' ';
                tekst.KeyPress += (s, e) => primljeno = e.KeyChar;
                tekst.Tipka(new KeyPressEventArgs('a'));
                Assert.Equal('a', primljeno);
            }
        }

        [Fact]
        public void TabliceUGridovima()
        {
            var tablica = new DataTable();
            tablica.Columns.Add("naziv");
            tablica.Columns.Add("iznos", typeof(decimal));
            tablica.Rows.Add("a", 1m);
            using (var forma = new Form())
            {
                var enter = new Enter { DataSource = tablica };
                // Unos binds to a copy, so the two grids do not share one data source.
                var unos = new Unos { DataSource = tablica.Copy() };
                forma.Controls.Add(enter);
                forma.Controls.Add(unos);
                forma.Show();
                // On dgvEnter, Return is handled and raises DoubleClick, so Enter acts like a
                // double click on the row.
                bool dvoklik = false;
                enter.DoubleClick += (s, e) => dvoklik = true;
                Assert.True(enter.Tipka(Keys.Return));
                Assert.True(dvoklik);

                // On dgvEdit, Return with a current cell puts that cell into edit mode instead.
                unos.CurrentCell = unos.Rows[0].Cells[0];
                Assert.True(unos.Tipka(Keys.Return));
                Assert.True(unos.IsCurrentCellInEditMode);

                // After postaviKolone with "D" the named column is right-aligned with the given
                // width and format; the call naming the missing column "nema" has to pass without
                // throwing.
                dgv.postaviKolone(enter, "iznos", 120, "D", "N2");
                dgv.postaviKolone(enter, "nema", 120, "D", "N2");
                Assert.Equal(120, enter.Columns["iznos"].Width);
                Assert.Equal(DataGridViewContentAlignment.MiddleRight, enter.Columns["iznos"].DefaultCellStyle.Alignment);
                Assert.Equal("N2", enter.Columns["iznos"].DefaultCellStyle.Format);
                // makniSort is expected to turn sorting off on every column of the grid.
                dgv.makniSort(enter);
                Assert.All(enter.Columns.Cast<DataGridViewColumn>(), k => Assert.Equal(DataGridViewColumnSortMode.NotSortable, k.SortMode));
                // desno right-aligns the header of each named column; unlike postaviKolone, an
                // unknown column name throws.
                dgv.desno(enter, new[] { "naziv" });
                Assert.Equal(DataGridViewContentAlignment.MiddleRight, enter.Columns["naziv"].HeaderCell.Style.Alignment);
                Assert.ThrowsAny<Exception>(() => dgv.desno(enter, new[] { "nema" }));
            }
        }

        [Fact]
        public void PunjenjeKombiniranihPolja()
        {
            // puniComboEnum gets one enum value and lists the members in order, G in row 0 and K
            // in row 1, with naziv taken from the Description when there is one.
            var nacini = Red(combo.puniComboEnum(Nacin.G, new myComboBox()).DataSource, 0);
            Assert.Equal("Gotovina", nacini["naziv"]);
            Assert.Equal("K", Red(combo.puniComboEnum(Nacin.G, new myComboBox()).DataSource, 1)["naziv"]);

            // The currency list must hold exactly one EUR row, labels written as code, dash and
            // country, no code starting with X, no ANTARCTICA entry and more than 150 rows.
            var valute = ((DataTable)combo.puniComboXmlValuta(new myComboBox()).DataSource).Rows.Cast<DataRow>().ToList();
            Assert.Single(valute, r => r["oznaka"].ToString() == "EUR");
            Assert.Contains(valute, r => r["naziv"].ToString() == "EUR - EUROPEAN UNION");
            Assert.Contains(valute, r => r["naziv"].ToString() == "USD - UNITED STATES OF AMERICA (THE)");
            Assert.DoesNotContain(valute, r => r["oznaka"].ToString().StartsWith("X") || r["naziv"].ToString().Contains("ANTARCTICA"));
            Assert.True(valute.Count > 150);

            var tablica = new DataTable();
            tablica.Columns.Add("id");
            tablica.Columns.Add("opis");
            tablica.Rows.Add("5", "Kava");
            // puniComboTablica joins the first two columns into naziv, so "5" and "Kava" give "5
            // Kava"; with false the id is left out but the separating space stays, giving " Kava".
            Assert.Equal("5 Kava", Red(combo.puniComboTablica(tablica.Copy(), new myComboBox()).DataSource, 0)["naziv"]);
            Assert.Equal(" Kava", Red(combo.puniComboTablica(tablica, new myComboBox(), false).DataSource, 0)["naziv"]);
        }

        [Fact]
        public void IzborPdfIliPrintera()
        {
            // The two check boxes exclude each other: ticking the printer box unticks PDF, and
            // both write straight into the static printer.PrintajPDF and printer.PrintDialog that
            // the print calls in IspisTests rely on.
            using (var izbor = new PrinterSelection.UCIzaberiPrinter_PDF())
            {
                var pdf = Pomoc.Kontrola<CheckBox>(izbor, "checkUPdf");
                var printer = Pomoc.Kontrola<CheckBox>(izbor, "checkBoxIzaberiPrinter");
                pdf.Checked = true;
                Assert.True(Uvijek.printer.PrintajPDF);
                printer.Checked = true;
                Assert.False(pdf.Checked);
                Assert.False(Uvijek.printer.PrintajPDF);
                Assert.True(Uvijek.printer.PrintDialog);
                // Unticking the printer box turns PrintDialog off again.
                printer.Checked = false;
                Assert.False(Uvijek.printer.PrintDialog);
            }
        }
    }
}
