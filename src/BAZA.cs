/*
 * Describes the bank table and the address-book tables as Baze.Baza definitions, one static method
 * per table, each naming a schema, a table and its columns in order. A call builds a fresh
 * definition and returns it. The exception is partneri: when the partner table is missing, it
 * first prepares and fills the county and place tables, so partner rows have places and counties
 * to refer to. The last two methods return false only when the user aborts the PostgreSQL install
 * dialog.
 */
using System.Data;
using System.Resources;
using System.Reflection;
using System.Linq;
using System;
using System.Windows.Forms;
using Npgsql;

namespace Uvijek
{
    /// <summary>
    /// Holds no fields, so each method builds its result from scratch.
    /// </summary>
    public class BAZA
    {
        /// <summary>
        /// Bank data lives in the maticni_virmani schema. Only model and pozivnabroj pass
        /// praznodozvoljeno: true; every other column keeps that parameter's default.
        /// </summary>
        public static Baze.Baza banka()
        {
            Baze.Baza tablica = new Baze.Baza("maticni_virmani", "banka");
            tablica.dodajKolonu("bankaid", "serial", "NOT NULL", "pk", "banka");
            tablica.dodajKolonu("naziv", "character varying(100)");
            tablica.dodajKolonu("adresa", "character varying(200)");
            tablica.dodajKolonu("drzava", "character varying(3)");
            tablica.dodajKolonu("iban", "character varying(25)");
            tablica.dodajKolonu("bic", "character varying(11)");
            tablica.dodajKolonu("napomena", "character varying(500)");
            tablica.dodajKolonu("model", "character varying(4)", praznodozvoljeno: true);
            tablica.dodajKolonu("pozivnabroj", "character varying(50)", praznodozvoljeno: true);
            return tablica;
        }
        /// <summary>
        /// pocetnavrijednost is passed as SQL literal text with its quotes, the same form partneri
        /// uses for "false" and "''".
        /// </summary>
        public static Baze.Baza adresarMaticni()
        {
            Baze.Baza tablica = new Baze.Baza("adresar", "maticni");
            tablica.dodajKolonu("maticniid", "serial", "NOT NULL", "pk", "maticni");
            tablica.dodajKolonu("nazivpostavke", "varchar(100)", praznodozvoljeno: true);
            tablica.dodajKolonu("postavka", "varchar(1000)", praznodozvoljeno: true);
            tablica.dodajKolonu("shema", "varchar(50)", pocetnavrijednost: "''", praznodozvoljeno: true);
            return tablica;
        }
        /// <summary>
        /// partneri fills this table with ids 1 to 21 and two-character codes "01" to "21".
        /// </summary>
        public static Baze.Baza zupanija()
        {
            Baze.Baza tablica = new Baze.Baza("adresar", "zupanija");
            tablica.dodajKolonu("zupanijaid", "serial", "NOT NULL", "pk", "zupanija");
            tablica.dodajKolonu("naziv", "varchar(50)");
            tablica.dodajKolonu("sifra", "varchar(2)");
            return tablica;
        }
        /// <summary>
        /// Each place refers to a county through zupanijaid, so county rows have to exist before
        /// places are inserted. partneri keeps that order when seeding.
        /// </summary>
        public static Baze.Baza mjesto()
        {
            Baze.Baza tablica = new Baze.Baza("adresar", "mjesto");
            tablica.dodajKolonu("mjestoid", "serial", "NOT NULL", "pk", "mjesto");
            tablica.dodajKolonu("naziv", "varchar(50)");
            tablica.dodajKolonu("postanskibroj", "varchar(10)");
            tablica.dodajKolonu("opcina", "varchar(50)");
            tablica.dodajKolonu("sifrapu", "varchar(4)");
            tablica.dodajKolonu("drzava", "varchar(50)");
            tablica.dodajKolonu("zupanijaid", "integer", "", "fk", "mjesto_zupanija", "adresar.zupanija", "zupanijaid");
            tablica.dodajKolonu("prirez", "numeric(6,2)");
            tablica.dodajKolonu("prijenosid", "integer", praznodozvoljeno: true);

            return tablica;
        }
        /// <summary>
        /// sifra carries a UNIQUE key named grupapartnerasifra, given in the same argument position
        /// where other tables pass pk or fk.
        /// </summary>
        public static Baze.Baza grupapartnera()
        {
            Baze.Baza tablica = new Baze.Baza("adresar", "grupapartnera");
            tablica.dodajKolonu("grupapartneraid", "serial", "NOT NULL", "pk", "grupapartnera");
            tablica.dodajKolonu("sifra", "varchar(20)", "", "UNIQUE", "grupapartnerasifra");
            tablica.dodajKolonu("naziv", "varchar(100)");
            tablica.dodajKolonu("napomena", "varchar(1000)");
            return tablica;
        }
        /// <summary>
        /// Seeding runs only while adresar.partneri does not exist, so a database that already has
        /// the partner table is not reseeded even if places are missing. The definition built below
        /// is returned in both cases.
        /// </summary>
        public static Baze.Baza partneri()
        {
            if (!Baze.postojiTablica("adresar", "partneri"))
            {
                // provjeri runs on the county definition before that table is queried, and on the
                // place definition before places are read.
                zupanija().provjeri();

                // Counties are inserted only into an empty table. Explicit ids are given because
                // place rows refer to counties by zupanijaid.
                if (Baze.VratiTablicu("SELECT * FROM adresar.zupanija").Rows.Count < 1)
                {
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (1,'Zagrebačka županija','01')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (2,'Krapinsko zagorska županija','02')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (3,'Sisačko moslavačka županija','03')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (4,'Karlovačka županija','04')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (5,'Varaždinska županija','05')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (6,'Koprivničko križevačka županija','06')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (7,'Bjelovarsko bilogorska županija','07')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (8,'Primorsko goranska županija','08')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (9,'Ličko senjska županija','09')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (10,'Virovitičko podravska županija','10')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (11,'Požeško slavonska županija','11')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (12,'Brodsko posavska županija','12')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (13,'Zadarska županija','13')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (14,'Osječko baranjska županija','14')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (15,'Šibensko kninska županija','15')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (16,'Vukovarsko srijemska županija','16')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (17,'Splitsko dalmatinska županija','17')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (18,'Istarska županija','18')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (19,'Dubrovačko neretvanska županija','19')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (20,'Međimurska županija','20')");
                    Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) VALUES (21,'Grad Zagreb','21')");
                }
                mjesto().provjeri();

                // A table with fewer than 100 rows is treated as unseeded. The file's places that are
                // not there yet, by name and postal code, are then added to the rows already there.
                System.Data.DataTable postojeca = Baze.VratiTablicu("SELECT * FROM adresar.mjesto");
                if (postojeca.Rows.Count < 100)
                {
                    // The place list comes from an embedded CSV resource, read by column position:
                    // 0 name, 1 postal code, 2 opcina, 3 sifrapu, 4 drzava, 5 county id.
                    Assembly asm = Assembly.GetExecutingAssembly();
                    System.Data.DataTable csv = Tekst.csvUDataTable(asm.GetManifestResourceStream("uvj.Resources.mjesta.csv"));
                    // One connection serves every insert and is closed by the using block. No
                    // transaction is opened, so an exception part way through leaves the rows
                    // already inserted in place.
                    using (NpgsqlConnection cm = new NpgsqlConnection(Postavke.UcitajConnectionString()))
                    {
                        cm.Open();
                        foreach (System.Data.DataRow red in csv.Rows)
                        {
                            // Both name and postal code are compared as text. For example, an
                            // existing row Zagreb/10000 skips a file row with those two values,
                            // while Zagreb with another postal code is inserted. postojeca is read
                            // once before the loop, so repeats inside the file itself are all
                            // inserted.
                            if (postojeca.Rows.Cast<System.Data.DataRow>().Any(m => m["naziv"].ToString() == red[0].ToString() && m["postanskibroj"].ToString() == red[1].ToString())) continue;
                            // A new mjesto definition supplies the insert text for each row, and
                            // the parameter names below follow its columns. No value is bound for
                            // the serial mjestoid.
                            NpgsqlCommand cmd = new NpgsqlCommand(mjesto().kreirajCmdInsert(), cm);
                            cmd.Parameters.AddWithValue("@naziv", red[0]);
                            cmd.Parameters.AddWithValue("@postanskibroj", red[1]);
                            cmd.Parameters.AddWithValue("@opcina", red[2]);
                            cmd.Parameters.AddWithValue("@sifrapu", red[3]);
                            cmd.Parameters.AddWithValue("@drzava", red[4]);
                            // The county id must convert to a 16-bit integer; a value that does
                            // not convert throws and ends the seeding.
                            cmd.Parameters.AddWithValue("@zupanijaid", Convert.ToInt16(red[5]));
                            // prirez and prijenosid are not in the file and are set to 0 for every
                            // seeded place.
                            cmd.Parameters.AddWithValue("@prirez", 0);
                            cmd.Parameters.AddWithValue("@prijenosid", 0);
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            // Partners refer to adresar.mjesto and, optionally, to adresar.grupapartnera.
            Baze.Baza tablica = new Baze.Baza("adresar", "partneri");
            tablica.dodajKolonu("partnerid", "serial", "NOT NULL", "pk", "partneri");
            tablica.dodajKolonu("sifra", "integer ", specijalnaTablicaKljuca: "UNIQUE", praznodozvoljeno: true);
            tablica.dodajKolonu("naziv", "varchar(150)");
            tablica.dodajKolonu("mjestoid", "integer", "", "fk", "partneri_mjesto", "adresar.mjesto", "mjestoid");
            tablica.dodajKolonu("ulica", "varchar(50)");
            tablica.dodajKolonu("broj_ulice", "varchar(10)");
            tablica.dodajKolonu("drzava", "varchar(2)", praznodozvoljeno: true);
            tablica.dodajKolonu("oib", "character(11)");
            tablica.dodajKolonu("porezni_broj", "character(13)");
            tablica.dodajKolonu("ziro_racun", "varchar(50)");
            tablica.dodajKolonu("dodataknazivu", "varchar(100)", pocetnavrijednost: "''", praznodozvoljeno: true);
            tablica.dodajKolonu("unapomenu", "varchar(1000)", praznodozvoljeno: true);
            tablica.dodajKolonu("napomena", "varchar(250)");
            tablica.dodajKolonu("prijenosid", "integer", praznodozvoljeno: true);
            tablica.dodajKolonu("grupapartneraid", "integer", "", "fk", "partneri_grupe", "adresar.grupapartnera", "grupapartneraid", praznodozvoljeno: true);
            tablica.dodajKolonu("ppo", "boolean", pocetnavrijednost: "false", praznodozvoljeno: true);
            tablica.dodajKolonu("eracun", "boolean", pocetnavrijednost: "false", praznodozvoljeno: true);
            tablica.dodajKolonu("eracunmail", "varchar(100)", praznodozvoljeno: true);
            tablica.dodajKolonu("b2g", "boolean", pocetnavrijednost: "false", praznodozvoljeno: true);
            tablica.dodajKolonu("adresaisporuke", "text",pocetnavrijednost: "''", praznodozvoljeno: true);
            tablica.dodajKolonu("pj","text",pocetnavrijednost: "''", praznodozvoljeno: true);

            return tablica;
        }
        /// <summary>
        /// Each contact refers to a partner through partnerid, so the partner table has to exist
        /// before this one.
        /// </summary>
        public static Baze.Baza kontakti()
        {

            Baze.Baza tablica = new Baze.Baza("adresar", "kontakti");
            tablica.dodajKolonu("kontaktiid", "serial", "NOT NULL", "pk", "kontakti");
            tablica.dodajKolonu("partnerid", "integer", "", "fk", "kontakti_partneri", "adresar.partneri", "partnerid");
            tablica.dodajKolonu("opis", "varchar(50)");
            tablica.dodajKolonu("broj", "varchar(20)");
            tablica.dodajKolonu("email", "varchar(50)");
            tablica.dodajKolonu("napomena", "varchar(100)");

            return tablica;
        }
        /// <summary>
        /// Holds an image as raw bytes in a bytea column, under a name of up to 30 characters.
        /// </summary>
        public static Baze.Baza slika()
        {

            Baze.Baza tablica = new Baze.Baza("adresar", "slika");
            tablica.dodajKolonu("slikaid", "serial", "NOT NULL", "pk", "slika");
            tablica.dodajKolonu("nazivslike", "varchar(30)");
            tablica.dodajKolonu("slika", "bytea");

            return tablica;
        }
        /// <summary>
        /// Returns true under Mono without any check. On Windows it also returns true when either
        /// install is found, or when the dialog closes with anything other than Abort.
        /// </summary>
        public static bool provjeriPostgresqlInstall()
        {
            if (!AppUtilities.Mono())
            {
                // The dialog opens only when neither the 32-bit nor the 64-bit install is found.
                if (!global::Program.IsSoftwareInstalled("postgreSQL", global::Program.ProgramVersion.x86) && !global::Program.IsSoftwareInstalled("postgreSQL", global::Program.ProgramVersion.x64))
                {
                    PrinterSelection.InstalirajPostgresql dijalog = new PrinterSelection.InstalirajPostgresql();
                    dijalog.ShowDialog();
                    // Only Abort counts as refusal; closing the form any other way lets the caller
                    // carry on.
                    if (dijalog.DialogResult == DialogResult.Abort) return false;

                }
            }
            return true;
        }
        /// <summary>
        /// Shows the install dialog unconditionally, without checking for an existing install. The
        /// using block disposes the form after it closes.
        /// </summary>
        public static bool InstalirajPostgresql()
        {
            // ShowDialog waits for the form to close, so DialogResult is the user's choice.
            using (PrinterSelection.InstalirajPostgresql dijalog = new PrinterSelection.InstalirajPostgresql())
            {
                dijalog.ShowDialog();
                if (dijalog.DialogResult == DialogResult.Abort) return false;
            }
            return true;
        }
    }
}
