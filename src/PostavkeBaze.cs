/*
 * Loads, edits and saves the database connection settings for several programs that share one XML
 * settings file. The constructor fills the form from that file, or from built-in defaults when a
 * settings file is missing. It then chooses which database and schema pair to show by the running
 * executable's file name. Saving writes every pair back, changing only the pair of the running
 * program, so the other programs' values survive. Saving can also change the server's
 * max_locks_per_transaction setting through ALTER SYSTEM.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Npgsql;
using System.IO;
using System.Xml.Linq;
using System.Globalization;
using System.Diagnostics;
using PdfSharp.Pdf;
using PdfSharp.Drawing;

namespace Uvijek
{
    public partial class PostavkeBaze : Form
    {
        /// <summary>
        /// Database and schema names for three programs, kept between loading and saving so that
        /// the pairs of the programs not running are written back unchanged; in the defaults branch
        /// the schema fields stay null.
        /// </summary>
        string bazaPlace;
        string bazaVirmani;
        string bazaTrgovina;
        string shemaPlace;
        string shemaVirmani;
        string shemaTrgovina;

        public PostavkeBaze()
        {
            InitializeComponent();
            
            // Defaults are used when either the fixed-path file or the file from
            // Postavke.imeOpcePostavke() is missing, even if the other one exists.
            if (!File.Exists("\\eureka\\postavke.xml") || !File.Exists(Postavke.imeOpcePostavke()))
            {
                
                tbSQLIme.Text = "127.0.0.1";
                tbPort.Text = "5432";
                tbPutanjaDoBaze.Text = "eureka";
                tbKorisnickoIme.Text = "postgres";
                tbSifra.Text = "changeme";
                tbShema.Text = "trgovina";
                bazaPlace = bazaVirmani = bazaTrgovina = "";
                checkBoxPostgresql.Checked = true;
            }
            else
            {
                // A one-time backup is made by replacing every "postavke" in the path with
                // "postavkeORG", so a file named postavke.xml is copied to postavkeORG.xml; later
                // loads never overwrite it.
                if (!File.Exists(Postavke.imeOpcePostavke().Replace("postavke", "postavkeORG"))) File.Copy(Postavke.imeOpcePostavke(), Postavke.imeOpcePostavke().Replace("postavke", "postavkeORG"));
                XElement document = XElement.Load(Postavke.imeOpcePostavke());

                // These four elements are read without a presence check, so the file must contain
                // them under ConnectionString or the constructor throws.
                tbSQLIme.Text = document.Element("ConnectionString").Element("server").Value;
                tbPort.Text = document.Element("ConnectionString").Element("port").Value;
                tbKorisnickoIme.Text = document.Element("ConnectionString").Element("userid").Value;
                tbSifra.Text = document.Element("ConnectionString").Element("password").Value;

                checkBoxUserName.Checked = Postavke.vratiPostavkuUserName();

                // The optional per-program and folder elements fall back to an empty string when
                // absent, which also lets older files without them load.
                bazaPlace = !document.Elements("ConnectionString").Elements("bazaplace").Any() ? "" : document.Element("ConnectionString").Element("bazaplace").Value;
                bazaTrgovina = !document.Elements("ConnectionString").Elements("bazatrgovina").Any() ? "" : document.Element("ConnectionString").Element("bazatrgovina").Value;
                bazaVirmani = !document.Elements("ConnectionString").Elements("bazavirmani").Any() ? "" : document.Element("ConnectionString").Element("bazavirmani").Value;
                shemaPlace = !document.Elements("ConnectionString").Elements("shemaplace").Any() ? "" : document.Element("ConnectionString").Element("shemaplace").Value;
                shemaTrgovina = !document.Elements("ConnectionString").Elements("shematrgovina").Any() ? "" : document.Element("ConnectionString").Element("shematrgovina").Value;
                shemaVirmani = !document.Elements("ConnectionString").Elements("shemavirmani").Any() ? "" : document.Element("ConnectionString").Element("shemavirmani").Value;

                // A missing postgresql element means true; a present one must parse with
                // Convert.ToBoolean, matching the "true"/"false" text that saving a bool writes.
                checkBoxPostgresql.Checked = !document.Elements("ConnectionString").Elements("postgresql").Any() ? true : Convert.ToBoolean(document.Element("ConnectionString").Element("postgresql").Value);
                tbMapaBaza.Text = !document.Elements("ConnectionString").Elements("mapabaza").Any() ? "" : document.Element("ConnectionString").Element("mapabaza").Value;
                tbMapaBin.Text = !document.Elements("ConnectionString").Elements("mapabin").Any() ? "" : document.Element("ConnectionString").Element("mapabin").Value;

                // Only a non-empty stored value replaces a textbox, so an unknown executable name
                // or an empty stored value leaves the database and schema boxes as the designer
                // left them.
                switch (Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName).ToLower())
                {
                    case "trgovina.exe":
                        if (bazaTrgovina != "") tbPutanjaDoBaze.Text = bazaTrgovina;
                        if (shemaTrgovina != "") tbShema.Text = shemaTrgovina;
                        break;
                    case "eurekaplace.exe":
                        if (bazaPlace != "") tbPutanjaDoBaze.Text = bazaPlace;
                        if (shemaPlace != "") tbShema.Text = shemaPlace;
                        break;
                    case "eurekavirmani.exe":
                        if (bazaVirmani != "") tbPutanjaDoBaze.Text = bazaVirmani;
                        if (shemaVirmani != "") tbShema.Text = shemaVirmani;
                        break;

                }
                // Reads the live server value; if the server or database cannot be reached, the
                // error is logged and the box keeps its designer default.
                try
                {
                    tbMaxLocks.Text = Baze.npgsqlScalar("select  setting from pg_settings where name='max_locks_per_transaction';", null, true, null, false).ToString();
                }
                catch (Exception ex)
                {
                    Greska.spremigresku("select max_locks", false, ex.ToString(), "PostavkeBaze - vjerojatno ne postoji baza/server");
                }
            }

            
        }
        
        private void btnSpremiOpcije_Click(object sender, EventArgs e)
        {
            try
            {
                // Copies the textboxes into the running program's pair only; for any other
                // executable name all three pairs are saved as loaded.
                switch (Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName).ToLower())
                {
                    case "trgovina.exe":
                        bazaTrgovina = tbPutanjaDoBaze.Text;
                        shemaTrgovina = tbShema.Text;
                        break;
                    case "eurekaplace.exe":
                        bazaPlace = tbPutanjaDoBaze.Text;
                        shemaPlace = tbShema.Text;
                        break;
                    case "eurekavirmani.exe":
                        bazaVirmani = tbPutanjaDoBaze.Text;
                        shemaVirmani = tbShema.Text;
                        break;

                }
                // The XML is written before the lock change is tried, so a failing server does not
                // stop the settings from being saved.
                spremiPostavkeXml(tbSQLIme.Text, tbPort.Text, tbKorisnickoIme.Text, tbSifra.Text,
                    shemaTrgovina, shemaPlace, shemaVirmani, bazaTrgovina, bazaVirmani, bazaPlace,
                    checkBoxUserName.Checked, checkBoxPostgresql.Checked, tbMapaBaza.Text, tbMapaBin.Text);
                try
                {
                    int maxLocks;
                    // The comparison is textual, so "04096" differs from a server value of "4096"
                    // and still triggers the change; non-numeric text is skipped. Example: text
                    // "8192" against server "4096" runs ALTER SYSTEM SET max_locks_per_transaction
                    // =8192.
                    if (tbMaxLocks.Text.Trim() != Baze.npgsqlScalar("select  setting from pg_settings where name='max_locks_per_transaction';", null, true, null, false).ToString()
                        && int.TryParse(tbMaxLocks.Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out maxLocks))
                    {
                        // Runs against the "postgres" database on Baze.SERVER rather than the
                        // configured application database.
                        Baze.npgsql("ALTER SYSTEM SET max_locks_per_transaction =" + maxLocks.ToString(CultureInfo.InvariantCulture),
                            Postavke.UcitajConnectionString(null,Baze.SERVER,"postgres"), true);
                        MessageBox.Show("Potrebno je ponovno pokrenuti računalo nakon promjene MaxLocks postavke! ");
                    }
                }
                catch (Exception ex)
                {
                    // A lock-change failure is only logged, and the form still closes below.
                    Greska.spremigresku("alter system  max_locks", false, ex.ToString(), "PostavkeBaze - vjerojatno ne postoji baza/server");
                }

                // Closing happens only after the XML was saved; if saving throws, the outer
                // handler logs it and the form stays open.
                Close();

            }
            catch (Exception ex)
            {
                Greska.spremigresku("Spremanje postavki baze \n"+ex.ToString(), true, "", "");
            }
            
        }
        /// <summary>
        /// Builds a root/ConnectionString document holding every value, including the username flag
        /// that the constructor reads through Postavke.vratiPostavkuUserName.
        /// </summary>
        public static void spremiPostavkeXml(string server,string port, string userid, string sifra, string shematrgovina, string shemaplace, 
            string shemavirmani, string  bazatrgovina, string  bazavirmani, string  bazaplace, bool username, bool postgresql,
            string mapabaza, string mapabin)
        {
            //Spremivnje u XML
            XDocument document = new XDocument(
            new XElement("root",
            new XElement("ConnectionString",
                new XElement("server", server),
                new XElement("port", port),
                new XElement("userid", userid),
                new XElement("password", sifra),
                new XElement("shematrgovina", shematrgovina),
                new XElement("shemaplace", shemaplace),
                new XElement("shemavirmani", shemavirmani),
                new XElement("bazavirmani", bazavirmani),
                new XElement("bazatrgovina", bazatrgovina),
                new XElement("bazaplace", bazaplace),
                new XElement("username", username),
                new XElement("postgresql", postgresql),
                new XElement("mapabaza", mapabaza),
                new XElement("mapabin", mapabin)


                )));
            // The fixed-path file is written only when it does not exist yet, while the file from
            // Postavke.imeOpcePostavke() is overwritten on every save.
            if (!File.Exists("\\eureka\\postavke.xml") ) document.Save("\\eureka\\postavke.xml");
            document.Save(Postavke.imeOpcePostavke());
        }
       
        private void btnOdustaniOpcije_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void tb_KeyPress(object sender, KeyPressEventArgs e)
        {
            Tekst.tipke(e);
        }
        private void tbTrgovinaUredjaj_KeyPress(object sender, KeyPressEventArgs e)
        {
            Tekst.samobrojevi(e);
        }

        /// <summary>
        /// Escape closes the form without saving, the same as the Odustani button.
        /// </summary>
        private void Postavke_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// Fills the boxes with the database and schema names from Baze; nothing is stored until
        /// Spremi is pressed.
        /// </summary>
        private void btnPostaviTrenutno_Click(object sender, EventArgs e)
        {
            tbPutanjaDoBaze.Text = Baze.IMEBAZE;
            tbShema.Text = Baze.IMESHEME;
        }
    }


}
