/*
 * Tests reading company and connection settings, the settings dialog, stored passwords and error
 * logging. Maticni, also used by IspisTests, recreates a database, lets BAZA.adresarMaticni create
 * the maticni table, inserts fixed company values, one of them tied to the trgovina schema, and
 * selects that database in Baze.IMEBAZE. Tests that change the settings file or the server restore
 * defaults with Pomoc.Postavke at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Npgsql;
using Uvijek;
using Xunit;

namespace uvj.Tests
{
    public class PostavkeTests
    {
        /// <summary>
        /// Settings folder in the home directory; the expected file names below are built from it.
        /// </summary>
        static readonly string mapa = AppUtilities.dirhome() + "eureka" + AppUtilities.dir();

        public static string Maticni(string ime)
        {
            string baza = Pomoc.NovaBaza(ime);
            BAZA.adresarMaticni().provjeri(baza);
            using (var con = new NpgsqlConnection(Pomoc.Veza(baza)))
            {
                con.Open();
                // Rows with an empty shema are the defaults; the trgovina row holds a second name
                // that vratiPostavku returns only when asked for that schema.
                foreach (var (naziv, postavka, shema) in new[] { ("naziv", "Obrt Test", ""), ("naziv", "Trgovina d.o.o.", "trgovina"), ("OIB", "12345678903", ""), ("brojposte", "21000", ""), ("opcina", "Split", ""), ("ulica", "Obala", ""), ("kucnibroj", "7", ""), ("sekvencepos", "ESCPOS", ""), ("logotipnapocetku", "false", "") })
                {
                    var cmd = new NpgsqlCommand("INSERT INTO adresar.maticni(nazivpostavke, postavka, shema) VALUES (@n, @p, @s)", con);
                    cmd.Parameters.AddWithValue("@n", naziv);
                    cmd.Parameters.AddWithValue("@p", postavka);
                    cmd.Parameters.AddWithValue("@s", shema);
                    cmd.ExecuteNonQuery();
                }
            }
            Baze.IMEBAZE = baza;
            return baza;
        }

        [Fact]
        public void PostavkeTvrtkeIzBaze()
        {
            Maticni("uvj_maticni");
            Assert.Equal("Obrt Test", Postavke.vratiPostavku("Opci", "naziv"));
            // Section and key are matched without regard to case, and a null schema behaves like
            // the default.
            Assert.Equal("Obrt Test", Postavke.vratiPostavku("opci", "NAZIV", null));
            Assert.Equal("Trgovina d.o.o.", Postavke.vratiPostavku("Opci", "naziv", "trgovina"));
            Assert.Equal("", Postavke.vratiPostavku("Opci", "nema"));
            // ConnectionString values come from the settings file that Pomoc.Postavke wrote.
            Assert.Equal("postgres", Postavke.vratiPostavku("ConnectionString", "userid"));
            // no table in the postgres database: empty, no message box
            Baze.IMEBAZE = null;
            Assert.Equal("", Postavke.vratiPostavku("Opci", "naziv"));
        }

        [Fact]
        public void PostavkeZaSvakogKorisnikaZasebno()
        {
            // With true the settings are stored per user, so the file name gets the user name
            // appended.
            Pomoc.Postavke(true);
            Assert.True(Postavke.vratiPostavkuUserName());
            Assert.Equal(mapa + "postavke" + Environment.UserName + ".xml", Postavke.imeOpcePostavke());
            Pomoc.Postavke();
            Assert.Equal(mapa + "postavke.xml", Postavke.imeOpcePostavke());
        }

        [Fact]
        public void DijalogPostavkiUcitavaSpremaIPostavljaTrenutno()
        {
            // Without a settings file the dialog shows its built-in defaults, such as the local
            // address.
            File.Delete(mapa + "postavke.xml");
            using (var prazne = new PostavkeBaze())
            {
                Assert.Equal("127.0.0.1", Pomoc.Kontrola<TextBox>(prazne, "tbSQLIme").Text);
                Assert.Equal("changeme", Pomoc.Kontrola<TextBox>(prazne, "tbSifra").Text);
            }
            Pomoc.Postavke();
            // Read from the server so the dialog's field can be compared with the live value.
            string maxLocks = Baze.npgsqlScalar("SHOW max_locks_per_transaction").ToString();
            var forma = new PostavkeBaze();
            Assert.Equal(maxLocks, Pomoc.Kontrola<TextBox>(forma, "tbMaxLocks").Text);
            Baze.IMEBAZE = "postgres";
            Baze.IMESHEME = "trgovina_3";
            forma.Show();
            // btnPostaviTrenutno copies the current IMEBAZE and IMESHEME into the form's fields.
            Pomoc.Kontrola<Button>(forma, "btnPostaviTrenutno").PerformClick();
            Assert.Equal("postgres", Pomoc.Kontrola<TextBox>(forma, "tbPutanjaDoBaze").Text);
            Assert.Equal("trgovina_3", Pomoc.Kontrola<TextBox>(forma, "tbShema").Text);
            Pomoc.Kontrola<TextBox>(forma, "tbMapaBaza").Text = "/var/lib/postgresql";
            Pomoc.Kontrola<TextBox>(forma, "tbMaxLocks").Text = "128";
            bool poruka = false;
            // Armed before saving, because saving shows a message box that blocks until it is
            // answered.
            Pomoc.UPoruci(() => poruka = true);
            Pomoc.Kontrola<Button>(forma, "btnSpremiOpce").PerformClick();
            Assert.True(poruka);
            // Saving hides the dialog, writes mapabaza into the XML and sets
            // max_locks_per_transaction on the server, which pg_file_settings shows without a
            // reload.
            Assert.False(forma.Visible);
            Assert.Equal("/var/lib/postgresql", XElement.Load(Postavke.imeOpcePostavke()).Element("ConnectionString").Element("mapabaza").Value);
            string postgres = Postavke.UcitajConnectionString(null, null, "postgres");
            Assert.Equal("128", Baze.npgsqlScalar("SELECT setting FROM pg_file_settings WHERE name='max_locks_per_transaction'", postgres));
            // Resets the server setting so the change does not carry over to later runs.
            Baze.npgsql("ALTER SYSTEM RESET max_locks_per_transaction", postgres);
            Pomoc.Postavke();
        }

        [Fact]
        public void LozinkaSeSpremaSifriranoIProvjerava()
        {
            string[] nazivi = { "Blagajna", "Postavke", "9" };
            // stanje9.xml is the file this test's password ends up in; deleting it starts from no
            // stored password.
            File.Delete(mapa + "stanje9.xml");
            var sifra = new Sifra(nazivi);
            Pomoc.UDijalogu<Sifra>(f =>
            {
                // with no file yet the dialog's own text stands for the first password
                Pomoc.Kontrola<TextBox>(f, "tbSifra").Text = "nema šifre";
                Pomoc.Kontrola<Button>(f, "btnPromjenaLozinke").PerformClick();
                // The later login with "tajna1" succeeds, so the trailing space here does not
                // become part of the stored password.
                Pomoc.Kontrola<TextBox>(f, "tbSifra1").Text = "tajna1 ";
                Pomoc.Kontrola<TextBox>(f, "tbSifra2").Text = "";
                Pomoc.Kontrola<Button>(f, "btnSpremi").PerformClick();
                f.Close();
            });
            // Blocks until the armed handler closes the form.
            sifra.ShowDialog();
            string datoteka = File.ReadAllText(mapa + "stanje9.xml");
            // The stored file must not hold the password as plain text.
            Assert.DoesNotContain("tajna", datoteka);
            Assert.True(Sifra.provjeri(2, nazivi));

            Pomoc.UDijalogu<Sifra>(f =>
            {
                var tb = Pomoc.Kontrola<TextBox>(f, "tbSifra");
                tb.Text = "tajna1";
                // OnKeyUp is protected, so reflection raises it with Enter to submit the password
                // as a real key press would.
                typeof(Control).GetMethod("OnKeyUp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(tb, new object[] { new KeyEventArgs(Keys.Enter) });
            });
            Assert.True(Sifra.provjeri(1, nazivi));
            Pomoc.UDijalogu<Sifra>(f => f.Close());
            // Closing the dialog without entering a password makes provjeri return false.
            Assert.False(Sifra.provjeri(1, nazivi));
        }

        [Fact]
        public void GreskeSeZapisujuIPrikazuju()
        {
            string oznaka = Guid.NewGuid().ToString();
            // The entry ends with a line of 100 ▬ characters, and the Guid makes this entry's
            // message unique in the shared log.
            Greska.spremigresku(oznaka, false, "stog", "opis");
            string zapis = File.ReadAllText(mapa + "greske.txt");
            Assert.Contains("Poruka:     " + oznaka, zapis);
            Assert.EndsWith(new string('▬', 100) + Environment.NewLine, zapis);

            bool prikazano = false;
            Pomoc.UPoruci(() => prikazano = true);
            // ShowMessage opens a message box, which UPoruci answers.
            Greska.ShowMessage(oznaka);
            Assert.True(prikazano);

            using (var forma = new Form())
            {
                var tb = new TextBox();
                var err = new ErrorProvider();
                forma.Controls.Add(tb);
                // provjeri returns true and sets the error text when the value is empty; a single
                // space counts as filled in.
                Assert.True(Greska.provjeri("", "Upišite naziv", tb, err));
                Assert.Equal("Upišite naziv", err.GetError(tb));
                Assert.False(Greska.provjeri(" ", "Upišite naziv", tb, err));
            }
            // A refused connection maps to a short message, while a server that is still starting
            // yields an empty string.
            Assert.Equal("Baza nije dostupna!", ErrorMessages.Provjeri("No connection could be made because the target machine actively refused it"));
            Assert.Equal("", ErrorMessages.Provjeri("the database system is starting"));
        }
    }
}
