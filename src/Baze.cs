/*
 * Describes PostgreSQL tables in code and builds or runs the SQL text for them through Npgsql.
 * Static fields hold the selected database and schema, which birajBazu sets, plus the server and
 * password that dblink commands use. A Baza value keeps one row per column in a DataTable. Its
 * provjeri resolves a connection, creates the schema if missing, and then either creates the table
 * or adds flagged columns in each matching schema. Other Baza methods turn the same rows into
 * parameterised INSERT/UPDATE text and into cross-database copy statements that pull rows over
 * dblink and match them through the prijenosid and prijenosbaza columns. Static helpers run
 * commands, log failures with password values masked, check existence and hide "__" grid columns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Npgsql;
using System.Data;
using Uvijek;
using System.Net;
using System.Text.RegularExpressions;

// ovdje je kompletan design baze kroz strukture i metode ne koriste se pomoćne tablice za kreiranje tabela, viewova, sheme nego iz ovog koda direktno preko npgsql cmd
namespace Uvijek
{
    public class Baze
    {
        /// <summary>
        /// postojiBaza connects to this database to look up others, and birajBazu sets it together
        /// with the three fields that follow.
        /// </summary>
        public static string IMEBAZE = null;
        public static string OPISBAZE = "";
        public static string DODATAKPOSTAVKE = "";
        /// <summary>
        /// dblinkString uses this as the host when no server is passed.
        /// </summary>
        public static string SERVER = "";
        /// <summary>
        /// Written into the password part of every dblink connection string that dblinkString
        /// builds.
        /// </summary>
        public static string SIFRA = "";
        /// <summary>
        /// poShemama matches this name exactly when it gets an empty shema argument.
        /// </summary>
        public static string IMESHEME = null;
        public static string OPISSHEME = "";
        public static string imebazeVIRMANI = null;
        public static string imeshemeVIRMANI = null;
        public static bool postavkeLokalno = false;

        /// <summary>
        /// A struct holding a DataTable reference, so copies of a Baza share the same column rows
        /// but each copy has its own schema and nazivTablice.
        /// </summary>
        public struct Baza
        {
            //nazivi kolona
            //nazivtablice
            //svaka kolona može imati više podatak

            public DataTable kolone;

            public String nazivTablice;

            /// <summary>
            /// provjeri overwrites this for each matching schema, because dodajBazu and
            /// provjeriKolone read the field rather than taking the schema as an argument.
            /// </summary>
            public String schema;
            /// <summary>
            /// The ten columns are added in the same order in which dodajKolonu adds its positional
            /// row values, so the two must change together.
            /// </summary>
            public Baza(String sch, String naziv) //inicijalizacija kolekcije koja pohranjuje kolone
            {
                kolone = new DataTable();

                kolone.Columns.Add("kolona", typeof(String));
                kolone.Columns.Add("tip", typeof(String));

                // For a "pk" row, dodajBazu inserts this text verbatim after the type; for any
                // other row it becomes a DEFAULT clause.
                kolone.Columns.Add("def", typeof(String));

                // dodajBazu reads "pk" and "unique" (case-insensitive) specially, and it treats
                // any other non-empty value as a foreign key to drugatablica(drugakolona).
                kolone.Columns.Add("uvjet", typeof(String));

                // Suffix of the constraint name, which dodajBazu builds as uvjet_nazivuvjeta, for
                // example "fk" and "grupe" give fk_grupe.
                kolone.Columns.Add("nazivuvjeta", typeof(String));
                kolone.Columns.Add("drugatablica", typeof(String));
                kolone.Columns.Add("drugakolona", typeof(String));

                // On a table that already exists, provjeriKolone tries to add only the rows where
                // this is true.
                kolone.Columns.Add("provjeri", typeof(Boolean)); //da/ne postoji ili se mora dodati prilikom svakog pokretanja programa funkcija provjeri(string baza)
                // When false, dodajBazu writes NOT NULL for the column, except for the pk column.
                kolone.Columns.Add("praznodozvoljeno", typeof(Boolean));
                // Text that dodajBazu places straight after the column type in CREATE TABLE.
                kolone.Columns.Add("specijalnaTablicaKljuca", typeof(String));

                schema = sch;
                nazivTablice = naziv;
            }

            //ubaci kolone u strukturu baze
            public void dodajKolonu(String naziv, String tip, String def = "", String uvj = "", String nazivuvj = "", String drugatablica = "", String drugakolona ="", Boolean provj = false, Boolean praznodozvoljeno = false, String pocetnavrijednost = "", String specijalnaTablicaKljuca = "")
            {
                //def default vrijednost npr default 'da', pocetnavrijednost je isto to za kolone bez def

                kolone.Rows.Add(new object[] { naziv, tip, def == "" ? pocetnavrijednost : def, uvj, nazivuvj, drugatablica, drugakolona, provj, praznodozvoljeno, specijalnaTablicaKljuca });  

        }


            //provjeri da li struktura postoji, ako ne kreiraj ga ili ako da promijeni samo određene dijelove
            public void provjeri(string baza = null, string shema = null)
            {
                // Any exception during the check is passed to Greska.spremigresku under "Provjeri"
                // and is not rethrown.
                try
                {
                    String conString = Postavke.UcitajConnectionString(baza);
                    // Without an explicit shema, the struct's own schema is used and created if
                    // absent. An explicit shema is only used as a name prefix and is never
                    // created.
                    if (shema == null)
                    {
                        shema = schema;
                        if (!postojiShema(schema, baza))
                            dodajShemu(schema, conString);
                    }

                    // poShemama does a LIKE prefix match, so schema "trgovina" also covers
                    // "trgovina_2". Each matching schema gets the table or its missing columns.
                    foreach (DataRow r in poShemama(shema, baza).Rows)
                    {
                        schema = r["schema_name"].ToString();
                        // postojiTablica only counts ordinary tables, so a view with the same name
                        // still leads to CREATE TABLE.
                        if (!postojiTablica(schema, nazivTablice, conString))
                            dodajBazu(baza);
                        else
                            provjeriKolone(baza);
                    }
                }
                catch (Exception e) { Greska.spremigresku("Provjeri", false, e.Message); }

}

        //kreiraj bazu
        private void dodajBazu(string baza = null)
        {

            // The statement is built in two passes, column definitions first and then table
            // constraints, and each piece ends in a comma that is removed at the end.
            String upit = " CREATE TABLE " + schema + "." + nazivTablice + " (";
            foreach (DataRow r in kolone.Rows)
            {
                upit += " " + r["kolona"].ToString() + " " + r["tip"].ToString() + " " + r["specijalnaTablicaKljuca"].ToString() + " ";
                // The pk column gets no NOT NULL here, since its PRIMARY KEY constraint already
                // implies it.
                if (!(bool)r["praznodozvoljeno"] && r["uvjet"].ToString().Trim() != "pk")
                    upit += " NOT NULL ";

                // Example: column kolicina, type numeric, def "0" and not nullable gives "
                // kolicina numeric   NOT NULL  DEFAULT 0,".
                if (r["def"].ToString() != "")
                {
                    if (r["uvjet"].ToString().Trim() == "pk")
                        upit += " " + r["def"].ToString() + " ";
                    else
                        upit += " DEFAULT " + r["def"].ToString();
                }


                upit += ",";
            }

            foreach (DataRow r in kolone.Rows)
            {
                if (r["uvjet"].ToString().Trim() != "")
                {
                    // The constraint keyword and name are written once, and the branch below picks
                    // PRIMARY KEY, UNIQUE or FOREIGN KEY.
                    upit += " CONSTRAINT " + r["uvjet"].ToString() + "_" + r["nazivuvjeta"].ToString();
                    if (r["uvjet"].ToString().Trim() == "pk")
                        upit += " PRIMARY KEY (" + r["kolona"].ToString() + "),";
                    else
                        if (r["uvjet"].ToString().Trim().ToLower() == "unique")
                        upit += " UNIQUE (" + r["kolona"].ToString() + "),";
                    else
                        upit += " FOREIGN KEY (" + r["kolona"].ToString() + ") REFERENCES " + r["drugatablica"].ToString() + " (" + r["drugakolona"].ToString() + ") MATCH SIMPLE ON UPDATE NO ACTION ON DELETE NO ACTION,";
                }
            }

            // The string starts with a space, so Trim shortens it by one. Cutting to the untrimmed
            // length minus two then drops exactly the final comma.
            upit = upit.Trim().Substring(0, upit.Length - 2);

            // The owner is read from the userid part of the ConnectionString setting.
            upit += " ) WITH ( OIDS=FALSE);" +
           "         ALTER TABLE " + schema + "." + nazivTablice + " OWNER TO " + Postavke.vratiPostavku("ConnectionString", "userid") + ";";

            // npgsql logs a failure and returns false instead of throwing, so provjeri's catch
            // does not see SQL errors from here.
            npgsql(upit, Postavke.UcitajConnectionString(baza));

        }

        //provjeri novu kolonu i ubaci je 
        private void provjeriKolone(string baza = "")
        {
            string conn = Postavke.UcitajConnectionString(baza);
            foreach (DataRow r in kolone.Rows)
            {
                // The static dodajKolonu turns "already exists" errors into a notice, so this can
                // run on every program start.
                if ((bool)r["provjeri"])
                    Baze.dodajKolonu(schema + "." + nazivTablice, r["kolona"].ToString(), r["tip"].ToString(), r["def"].ToString(), conn, r["drugatablica"].ToString(), r["drugakolona"].ToString(), r["uvjet"].ToString());
            }
        }


        // kreiraj npgsql cmd za insert
        public string kreirajCmdInsert()
        {
            // The pk column is left out of both the column list and the VALUES list.
            string cmd = "INSERT INTO " + this.schema + "." + this.nazivTablice + "(";
            foreach (DataRow r in kolone.Rows)
            {
                if (r["uvjet"].ToString().Trim() != "pk")
                    cmd += r["kolona"].ToString() + ", ";
            }
            // Trim removes the trailing space, and the cut at the untrimmed length minus two
            // removes ", ". With columns naziv and cijena the result is "INSERT INTO s.t(naziv,
            // cijena) VALUES(@naziv, @cijena)". Parameter names equal the column names.
            cmd = cmd.Trim().Substring(0, cmd.Length - 2);
            cmd += ") VALUES(";
            foreach (DataRow r in kolone.Rows)
            {
                if (r["uvjet"].ToString().Trim() != "pk")
                    cmd += "@" + r["kolona"].ToString() + ", ";
            }
            cmd = cmd.Trim().Substring(0, cmd.Length - 2);
            cmd += ")";
            return cmd;

        }

        // kreiraj npgsql cmd za update
        public string kreirajCmdUpdate(String uvjet)
        {
            // Every non-pk column becomes col=@col.
            string cmd = "UPDATE " + this.schema + "." + this.nazivTablice + " SET ";
            foreach (DataRow r in kolone.Rows)
            {
                if (r["uvjet"].ToString().Trim() != "pk")
                    cmd += r["kolona"].ToString() + "=@" + r["kolona"].ToString() + ", ";
            }
            cmd = cmd.Trim().Substring(0, cmd.Length - 2);
            // uvjet is appended verbatim, for example "id=@id", and the caller must also supply
            // that parameter.
            cmd += " WHERE " + uvjet;

            return cmd;

        }

        // kreiraj select dblink string  
        public string dblinkString(string baza, string shema, string uvjet, string select, string server = null)
        {
            if (server == null)
                server = SERVER;
            // The remote query sits inside a single-quoted dblink argument, so any quotes in uvjet
            // or select must already be doubled by the caller.
            string cmd = " dblink('dbname=" + navodnici(baza) + " user=postgres password=" + SIFRA + " host=" + server + "', 'SELECT ";
            // Takes the first row whose uvjet is 'pk'. A Baza without such a row throws
            // IndexOutOfRangeException here and in updateString, insertString and vratiKolone.
            String idime = kolone.Select("uvjet='pk'", "")[0]["kolona"].ToString();
            // With mjenjaj true, the remote pk is selected in the prijenosid position, so the
            // local prijenosid ends up holding the remote row's id.
            cmd += vratiKolone(nazivTablice + ".", false, true,baza) + select;


            cmd += " FROM " + shema + "." + nazivTablice + " " + uvjet + " ORDER BY " + idime + "') AS a ( ";
            // The record definition repeats the local column names with their types, in the same
            // order as the remote select list, as dblink requires.
            cmd += vratiKolone("", true, true,baza);
            // Extra columns that the caller appends through select must be declared in the record
            // too. Only these three known expressions are added.
            if (select.Contains("maticni.sifra"))
                cmd += ", sifra character varying(13) ";
            if (select.Contains("partneri.sifra"))
                cmd += ", sifra integer ";
            if (select.Contains("trgovac.oib"))
                cmd += ", oib character(11) ";
            cmd += ") ";
            return cmd;
        }

        //kreiraj update string
        public string updateString(string shema, string server, string baza, String[] drugaTablica = null, String[] id2 = null, string uvijet = "", string select = "", String[] id3 = null, String[] id4 = null)
        {

            // The local rows are updated from the remote dblink rows, with the column tuple set
            // from the matching a.* values.
            string cmd = " UPDATE " + shema + "." + nazivTablice + " SET (";


            String idime = kolone.Select("uvjet='pk'", "")[0]["kolona"].ToString();
            cmd += vratiKolone("", false, false,baza); ///kolone iz liste svih kolona koje nisu jednaka pk_ idu u update
           
            cmd += ") = ( ";
            // With prijenos true, prijenosbaza becomes the quoted source database name, and
            // prijenosid becomes a.<remote pk>.
            cmd += vratiKolone("a.", false, true,baza, true);

            cmd += ") ";

            cmd += "FROM " + dblinkString(baza, shema, uvijet, select, server);

            // Each extra table maps a remote foreign key to a local id. The references "
            // a.<id2[i]>" already in the command become c<i>.<id2[i]>, and c<i> joins the local
            // table on its id3[i] value equal to a.<id4[i]>. id2, id3 and id4 need at least as
            // many entries as drugaTablica.
            if (drugaTablica != null)
            {
                for (int i = 0; i < drugaTablica.Length; i++)
                {
                    String prefix = "c" + i;
                    // The rewrite runs before this join's text is added, so the join's own ON
                    // clause keeps a.<id4[i]>.
                    cmd = cmd.Replace(" a." + id2[i], " " + prefix + "." + id2[i]);

                    cmd += " LEFT OUTER JOIN (SELECT " + drugaTablica[i] + "." + id3[i] + " as prijenosglavni,* FROM " + drugaTablica[i];
                    // Tables whose name starts with adresar or roba are not filtered by source
                    // database. All others only match rows that were copied from this baza.
                    if (!drugaTablica[i].StartsWith("adresar") & !drugaTablica[i].StartsWith("roba"))
                        cmd += " WHERE prijenosbaza='" + navodnici(baza) + "'";
                    // Joins on the column sifra (outside adresar tables) compare trimmed values on
                    // both sides.
                    if (id4[i] != "sifra" || drugaTablica[i].StartsWith("adresar"))
                        cmd += " ) " + prefix + " ON " + prefix + ".prijenosglavni=a." + id4[i];
                    else
                        cmd += " ) " + prefix + " ON trim(" + prefix + ".prijenosglavni)=trim(a." + id4[i] + ")";

                }
            }
            // A local row is updated only when its prijenosid equals the remote pk and, outside
            // adresar and roba schemas, its prijenosbaza is the source database.
            cmd += " WHERE a." + idime + "=" + nazivTablice + ".prijenosid";
            if (!shema.StartsWith("adresar") & !shema.StartsWith("roba"))
                cmd += " AND " + nazivTablice + ".prijenosbaza='" + navodnici(baza) + "'";
            return cmd;
        }

        //kreiraj insert string
        public string insertString(string shema, string server, string baza, String[] drugaTablica = null, String[] id2 = null, string uvijet = "", string select = "", String[] id3 = null, String[] id4 = null)
        {
            // Copies remote rows that have no local counterpart yet, which makes it the partner of
            // updateString for a full sync.
            string cmd = " INSERT INTO " + shema + "." + nazivTablice + " (";
            String idime = kolone.Select("uvjet='pk'", "")[0]["kolona"].ToString();
            cmd += vratiKolone("", false, false,baza);
            cmd += ")   SELECT ";
            cmd += vratiKolone("aa.", false, true,baza, true);


            cmd += "  FROM  ( (SELECT * FROM " + dblinkString(baza, shema, uvijet, select, server) + " ) aa";
            // bb is the set of local rows already copied, exposed with prijenosid as
            // prijenosglavni so it can be matched to the remote pk.
            cmd += " LEFT OUTER JOIN  (SELECT prijenosid as prijenosglavni,* FROM " + shema + "." + nazivTablice;
            if (!shema.StartsWith("adresar") & !shema.StartsWith("roba"))
                cmd += " WHERE prijenosbaza = '" + navodnici(baza) + "'";
            cmd += ") bb ON bb.prijenosglavni=aa." + idime + " )";

            if (drugaTablica != null)
            {
                for (int i = 0; i < drugaTablica.Length; i++)
                {
                    String prefix = "c" + i;
                    cmd = cmd.Replace(" aa." + id2[i], " " + prefix + "." + id2[i]);
                    cmd += " LEFT OUTER JOIN (SELECT " + drugaTablica[i] + "." + id3[i] + " as prijenosglavni,* FROM " + drugaTablica[i];
                    if (!drugaTablica[i].StartsWith("adresar") & !drugaTablica[i].StartsWith("roba"))
                        cmd += " WHERE prijenosbaza='" + navodnici(baza) + "'";
                    if ((id4[i] != "sifra" || drugaTablica[i].StartsWith("adresar")))
                        cmd += " ) " + prefix + " ON " + prefix + ".prijenosglavni=aa." + id4[i];
                    else
                        cmd += " ) " + prefix + " ON trim(" + prefix + ".prijenosglavni)=trim(aa." + id4[i] + ")";
                }
            }
            // The anti-join keeps only remote rows with no bb match, so a second run does not
            // insert duplicates.
            cmd += "  WHERE bb." + idime + " IS NULL  ";

            return cmd;
        }

        // uzmi kolone iz liste i vrati kao string
        public string vratiKolone(string prefix, bool tip, bool mjenjaj, string bazaPrijenos,  bool prijenos = false)
        {
            // Builds a comma list of the non-pk columns. prefix goes before each name, tip adds
            // the type, mjenjaj puts the pk name in place of prijenosid, and prijenos puts the
            // quoted database name in place of prijenosbaza.
            String cmd = "";
            String idime = kolone.Select("uvjet='pk'", "")[0]["kolona"].ToString();
            foreach (DataRow r in kolone.Rows)
            {
                if (r["uvjet"].ToString().Trim() != "pk")
                {
                    if (r["kolona"].ToString() == "prijenosbaza" & prijenos)
                        cmd += "'"+navodnici(bazaPrijenos)+ "'";
                    else
                    {
                        // Example: columns id (pk), naziv text, prijenosid integer and
                        // prijenosbaza text. Called with "a.", tip false, mjenjaj true, "db1" and
                        // prijenos true, this gives "a.naziv, a.id, 'db1'".
                        if (mjenjaj & r["kolona"].ToString().Trim() == "prijenosid")
                            cmd += prefix + idime;
                        else
                            cmd += prefix + r["kolona"].ToString();
                    }

                    if (tip)
                        cmd += " " + r["tip"].ToString();
                    cmd += ", ";
                }
            }
            // Needs at least one non-pk column, since with none the Substring length is negative
            // and throws ArgumentOutOfRangeException.
            cmd = cmd.Substring(0, cmd.Length - 2).Trim();
            return cmd;
        }

    }
    // kraj schema koje kreira struktur


        // udvostruči navodnike u vrijednosti za SQL
        private static string navodnici(string vrijednost)
        {
            // Doubles single quotes so a value can sit inside a '...' literal, for example it's
            // becomes it''s. A null input returns null.
            return vrijednost?.Replace("'", "''");
        }

        // sakrij lozinke u tekstu greške
        private static string makniLozinku(string tekst)
        {
            if (tekst == null)
                return tekst;
            // Case-insensitive. For example "user=postgres password=abc host=h" becomes
            // "user=postgres password=*** host=h". The value ends at ';', whitespace or a quote,
            // so a password inside a dblink literal is masked too.
            return Regex.Replace(tekst, @"(?i)(password|pwd)\s*=\s*[^;\s']*", "$1=***");
        }

        public static DataTable poShemama(String shema ="", string baza=null)
        {
            // With no shema argument, only IMESHEME itself matches. Otherwise every schema that
            // starts with shema matches, and any '_' in it acts as a LIKE single-character
            // wildcard.
            string wh="WHERE schema_name='" + navodnici(IMESHEME) + "'";
            if (shema != "")
                wh = "WHERE schema_name LIKE '" + navodnici(shema) + "%'";

           // VratiTablicu logs a query failure and returns an empty table, so provjeri then loops
           // over nothing.
           return VratiTablicu("SELECT schema_name FROM information_schema.schemata "+ wh, Postavke.UcitajConnectionString(baza));
        }




        //provjeri da li je server ip ili domena, vrati IP
        public static string vratiIP(string server)
        {
            
                if (!server.Prazno())
                {
                    IPAddress ip;
                    // An IP literal is returned in its normal text form without a lookup. A name
                    // is resolved by DNS and the first address is returned, and a name that does
                    // not resolve throws.
                    if (IPAddress.TryParse(server, out ip))
                    {
                        return ip.ToString();
                    }
                    else
                    {
                        return Dns.GetHostByName(server).AddressList[0].ToString();
                    }


                   
                }
                else return "";
            }

        //birajBazu
        public static Boolean birajBazu(string koja)
        {
            using (IzaberiBazu izaberiBazu = new IzaberiBazu(koja))
            {
                izaberiBazu.ShowDialog();
                // A closed dialog, or any result other than Yes, leaves all static selection
                // fields unchanged.
                if (izaberiBazu.imebaze == null || izaberiBazu.DialogResult != DialogResult.Yes)
                    return false;
                else
                {
                    // The four fields are trimmed and set together, so the database and schema
                    // names always come from the same dialog choice.
                    IMEBAZE = izaberiBazu.imebaze.Trim();
                    OPISBAZE = izaberiBazu.opisbaze.Trim();
                    IMESHEME = izaberiBazu.imesheme.Trim();
                    OPISSHEME = izaberiBazu.opissheme.Trim();
                    return true;
                }
            }
        }

        // dohvati description sheme
        public static string vratiOpisSheme(string baza, string shema)
        {
            // Reads the comment stored on the schema. A schema without a description row comes
            // back from npgsqlScalar as "", and a NULL description as a single space.
            Object v = npgsqlScalar("select coalesce(description,' ') from pg_catalog.pg_description where objoid=(select oid from pg_catalog.pg_namespace where nspname='" + navodnici(shema) + "')", Postavke.UcitajConnectionString(baza), true);
            if (v != null)
                return v.ToString();
            return "";
        }


        public static DataTable vratiSheme ( string baza)
        {

            // Each returned schema costs one extra query for its description.
            DataTable sheme= VratiTablicu("SELECT schema_name FROM information_schema.schemata WHERE schema_name LIKE 'trgovina%'", Postavke.UcitajConnectionString(baza));
            DataTable shemeTrgovina = new DataTable();
            shemeTrgovina.Columns.Add("Opis", typeof(String));
            shemeTrgovina.Columns.Add("Naziv", typeof(String));
            if (sheme.Rows.Count>0)
            {
                foreach (DataRow r in sheme.Rows)
                {
                    if (r["schema_name"].ToString().ToLower().StartsWith("trgovina"))
                    {
                        String opis = vratiOpisSheme(baza, r["schema_name"].ToString());
                        // Rows hold the description first and the schema name second, under the
                        // columns Opis and Naziv.
                        shemeTrgovina.Rows.Add(new object[] { opis, r["schema_name"].ToString() });

                    }
                }
            }
            return shemeTrgovina;
        }

        // vrati data tablicu
        public static DataTable VratiTablicu(String naredba, String connectionstring=null, bool pooling=true)
        {
            // A null connection string falls back to the default one from Postavke.
            if (connectionstring == null)
                connectionstring = Postavke.UcitajConnectionString(null);
            if (pooling == false)
                connectionstring += " Pooling=false;";
            DataTable dt = new DataTable();

            using (NpgsqlConnection conn = new NpgsqlConnection(connectionstring))
            {
                try
                {
                    NpgsqlDataAdapter da = new NpgsqlDataAdapter(naredba, conn);
                    DataSet ds = new DataSet();
                    // Fill opens and closes the connection itself.
                    da.Fill(ds);
                    conn.Close();
                    dt = ds.Tables[0];
                }
                catch (Exception e)
                {
                    // On failure the error is logged with the command and a masked connection
                    // string. The caller gets an empty DataTable with no columns instead of an
                    // exception.
                    Greska.spremigresku(ErrorMessages.Provjeri(e.Message), true, e.ToString(), makniLozinku(naredba + "\n" + connectionstring));

                }
            }
            return dt;
        }


        //makni kolone koje pocinju sa __, a pospremljene su desno
        public static dgvEdit MakniKolone(dgvEdit dgv)
        {
            // Hides every column whose header starts with "__" and returns the same grid so calls
            // can be chained. The two overloads below do the same for the other grid types.
            foreach (DataGridViewColumn dgvc in dgv.Columns)
            {
                if (dgvc.HeaderText.StartsWith("__"))
                    dgv.Columns[dgvc.Index].Visible = false;
            }
            return dgv;
        }
        //makni kolone koje pocinju sa __, a pospremljene su desno
        public static dgvEnter MakniKolone(dgvEnter dgv)
        {
            foreach (DataGridViewColumn dgvc in dgv.Columns)
            {
                if (dgvc.HeaderText.StartsWith("__"))
                {
                    dgv.Columns[dgvc.Index].Visible = false;
                }
            }
            return dgv;
        }
        //makni kolone koje pocinju sa __, a pospremljene su desno
        public static DataGridView MakniKolone(DataGridView dgv)
        {
            foreach (DataGridViewColumn dgvc in dgv.Columns)
            {
                if (dgvc.HeaderText.StartsWith("__"))
                    dgv.Columns[dgvc.Index].Visible = false;
            }
            return dgv;
        }

    
        //provjeri da li postoji element u tablici
        public static Boolean Postoji(String tablica, String uvjet, String poruka, String conn = null, string _idime = "", Int32 _id = -1, TextBox tb = null)
        {
            // Unlike npgsql, nothing here catches exceptions, so connection or SQL errors reach
            // the caller.
            if (conn == null)
                conn = Postavke.UcitajConnectionString(null);
            Boolean exist = false;

            using (NpgsqlConnection con = new NpgsqlConnection(conn))
            {
                con.Open();

                NpgsqlCommand cmd;
                if (_idime != "")
                {
                    // Excludes the row being edited, so for example _idime "id" and _id 5 give
                    // "... where <uvjet> and id!=5" and saving that row does not count itself as a
                    // duplicate.
                    cmd = new NpgsqlCommand("select exists (select true from " + tablica + " where " + uvjet + " and " + _idime + "!=" + _id.ToString() + ")", con);
                }
                else
                    cmd = new NpgsqlCommand("select exists (select true from " + tablica + " where " + uvjet + ")", con);
                // On a match, the message is shown only when poruka is non-empty, and tb gets
                // focus so the user can correct the value.
                if ((Boolean)cmd.ExecuteScalar())
                {
                    if (poruka != "")
                    {

                        MessageBox.Show(poruka);
                    }
                    if (tb != null)
                    {
                        tb.Focus();
                    }
                    exist = true;
                }
                con.Close();
            }
            return exist;
        }

        // promjeni shemu ako ne postoji tablica u toj  help metoda
        public static void promijeniShemu(String tablica, string starashema, string novashema, String connString)
        {
            using (NpgsqlConnection con = new NpgsqlConnection(connString))
            {
                con.Open();
                // The DO block moves the table only when novashema has no table of that name, so a
                // second call changes nothing.
                NpgsqlCommand cmd = new NpgsqlCommand("DO $$ BEGIN " +
                " IF NOT EXISTS ( SELECT * FROM information_schema.tables WHERE table_schema= '" + navodnici(novashema) + "' AND table_name='" + navodnici(tablica) + "') THEN" +
                    " EXECUTE 'ALTER TABLE " + starashema + "." + tablica + " SET SCHEMA " + novashema + "'; END IF; END$$;", con);

                cmd.ExecuteNonQuery();

            }

        }

        //dodaj shemu
        public static void dodajShemu(String shema, String connString)
        {
            using (NpgsqlConnection con = new NpgsqlConnection(connString))
            {
                con.Open();
                // The creation is wrapped in an existence check, so calling it for an existing
                // schema changes nothing.
                NpgsqlCommand cmd = new NpgsqlCommand("DO $$ BEGIN " +
                " IF NOT EXISTS ( SELECT schema_name FROM information_schema.schemata WHERE schema_name= '" + navodnici(shema) + "') THEN" +
                    " EXECUTE 'CREATE SCHEMA  " + shema + "'; END IF; END$$;", con);

                cmd.ExecuteNonQuery();

            }

        }


        //provjeri postoji li shema
        public static Boolean postojiShema(String shema, string baza, bool pooling = true)
        {
            // The connection goes to baza, so the schema is looked up in that database.
            string _conString = Postavke.UcitajConnectionString(baza);
            // A failed query is reported by npgsqlScalar and gives "", which counts as false here
            // and in postojiBaza and postojiTablica.
            return npgsqlScalar(" SELECT exists (SELECT true FROM information_schema.schemata WHERE schema_name= '" + navodnici(shema) + "')", _conString, pooling,null,true) is true;
        }


        // provjeri da li postoji baza
        public static Boolean postojiBaza(String baza, bool pooling = true)
        {
            // pg_database lists every database on the server, so connecting to the selected
            // IMEBAZE is enough to check any other database.
            string _conString = Postavke.UcitajConnectionString(IMEBAZE);
            return npgsqlScalar(" SELECT exists (SELECT true FROM pg_database WHERE datname= '" + navodnici(baza) + "')", _conString, pooling, null, true) is true;
        }


        // provjeri da li postoji tablica
        public static Boolean postojiTablica(String shema, String tablica, String connString = null)
        {
            // relkind 'r' counts only ordinary tables. A null connString makes npgsqlScalar load
            // the default connection string.
            return npgsqlScalar("SELECT EXISTS ( SELECT 1 FROM   pg_catalog.pg_class c JOIN   pg_catalog.pg_namespace n ON n.oid = c.relnamespace "
            + " WHERE  n.nspname = '" + navodnici(shema) + "' AND  c.relname = '" + navodnici(tablica) + "' AND    c.relkind = 'r')", connString) is true;
        }

        //dodaj index ako već nema
        public static void dodajIndex(String shema, String tablica, String kolona, String connString)
        {
            using (NpgsqlConnection con = new NpgsqlConnection(connString))
            {
                con.Open();
                // The index name is tablica_kolona_idx with commas replaced, so "datum,racun" on
                // stavke gives stavke_datum_racun_idx over (datum,racun). An existing index of
                // that name is left as is, even if its columns differ.
                NpgsqlCommand cmd = new NpgsqlCommand("DO $$ BEGIN " +
                " IF NOT EXISTS ( SELECT 1 FROM pg_class c JOIN pg_namespace n ON n.oid = c.relnamespace WHERE c.relname= '" + navodnici(tablica + "_" + kolona.Replace(",", "_") + "_idx") + "' AND n.nspname = '" + navodnici(shema) + "') THEN" +
                    " CREATE INDEX " + tablica + "_" + kolona.Replace(",", "_") + "_idx ON " + shema + "." + tablica + " USING btree  (" + kolona + "); ANALYZE; END IF; END$$;", con);

                cmd.ExecuteNonQuery();

            }
        }




        // dodaj kolonu i ako ona već postoji ne kreiraj ponovo
        public static void dodajKolonu(String tablica, String kolona, String tip, String defVrijednost, String connString, String tablica2 = "", String kolona2 = "", String uvjet = "")
        {


            using (NpgsqlConnection con = new NpgsqlConnection(connString))
            {
                con.Open();

                NpgsqlCommand cmd;
                string default_ = "";
                if (defVrijednost != "")
                    default_ = " DEFAULT " + defVrijednost;
                string constraint = "";
                // Without kolona2, the foreign key references a column with the same name in
                // tablica2.
                if (kolona2 == "")
                    kolona2 = kolona;
                // The constraint is named after the column and runs in the same DO block as ADD
                // COLUMN.
                if (tablica2 != "")
                    constraint = "ALTER TABLE " + tablica + " ADD CONSTRAINT " + kolona + " FOREIGN KEY (" + kolona + ") REFERENCES " + tablica2 + " (" + kolona2 + ");";
                string uv = "";
                // Only an exact uppercase "UNIQUE" adds the inline constraint. Other uvjet values,
                // such as "pk", add nothing here.
                if (uvjet == "UNIQUE")
                    uv = " " + uvjet + " ";

                // WHEN others catches any error in the block, whether an existing column or a
                // missing referenced table. PL/pgSQL rolls back the whole block, so the column and
                // its foreign key are either both added or both skipped.
                cmd = new NpgsqlCommand("DO $$  BEGIN  ALTER TABLE " + tablica + " ADD COLUMN " + kolona + " " + tip + uv + default_ + "; " + constraint +
                   " EXCEPTION            WHEN others THEN RAISE NOTICE 'već postoji ILI ne postoji';   END; $$", con);
                cmd.ExecuteNonQuery();
            }
        }

        // promijeni ime kolone
        public static void preimenujKolonu(String tablica, String kolona, String novoIme, String connString)
        {


            using (NpgsqlConnection con = new NpgsqlConnection(connString))
            {
                con.Open();

                // Any error, such as a missing column or a name already in use, becomes a notice,
                // so a rename that is already done does not fail.
                NpgsqlCommand cmd = new NpgsqlCommand("DO $$  BEGIN  ALTER TABLE " + tablica + " RENAME " + kolona + " TO " + novoIme +
                    "; EXCEPTION            WHEN others THEN RAISE NOTICE 'već postoji ILI ne postoji';   END; $$", con);
                cmd.ExecuteNonQuery();


            }
        }


        // promijeni tip kolone
        public static void promijeniTip(String tablica, String kolona, String tip, String connString)
        {

            using (NpgsqlConnection con = new NpgsqlConnection(connString))
            {
                con.Open();

                // tip is appended directly after the column name, so it must hold the whole
                // clause, for example "TYPE numeric(12,2)". Only duplicate_column is caught, and
                // other errors throw from ExecuteNonQuery.
                NpgsqlCommand cmd = new NpgsqlCommand("DO $$  BEGIN  ALTER TABLE " + tablica + " ALTER COLUMN " + kolona + " " + tip + "; EXCEPTION            WHEN duplicate_column THEN RAISE NOTICE 'već postoji';   END; $$", con);

                cmd.ExecuteNonQuery();
            }
        }

        // dodaj novu tablicu
        public static void dodajTablicu(String tablica, String kolona, String tip, String connString)
        {


            using (NpgsqlConnection con = new NpgsqlConnection(connString))
            {
                con.Open();

                // Creates only the serial primary key column. Other columns are expected to be
                // added afterwards with dodajKolonu.
                NpgsqlCommand cmd = new NpgsqlCommand("create table if not exists " + tablica + " (" + kolona + " serial PRIMARY KEY NOT NULL);", con);
                cmd.ExecuteNonQuery();


            }
        }

        // izvrši npgsql cmd
        public static Boolean npgsql(String cmd, string connString = null, bool pooling = true)
        {
            // Returns true on success. On any exception it logs and returns false, so callers must
            // check the result rather than catch.
            if (connString == null)
                connString = Postavke.UcitajConnectionString(null);
            if (pooling == false)
                connString += " Pooling=false ";
            try
            {
                
                    using (NpgsqlConnection conn = new NpgsqlConnection(connString))
                    {
                        conn.Open();

                        NpgsqlCommand command = new NpgsqlCommand(cmd, conn);

                        command.ExecuteNonQuery();

                        conn.Close();
                    return true;
                    }
                
            }
            catch (Exception e)
            {
                // The foreign-key violation on gruperobe/maticni is not logged, but the call still
                // returns false.
                if (!e.ToString().Contains(@"update or delete on table ""gruperobe"" violates foreign key constraint ""grupeid"" on table ""maticni"""))
                    Greska.spremigresku(makniLozinku(cmd + "\n" + connString + "\n" + e.ToString()));
                return false;
            }
        }

        // izvrši npgsql cmd vrati scalar
        public static Object npgsqlScalar(String cmd, string connString = null, bool pooling = true, string userid=null, bool poruka=true)
        {
            // Without a connection string, the userid argument is what
            // Postavke.UcitajConnectionString receives to choose one.
            if (connString == null)
                connString = Postavke.UcitajConnectionString(userid);

            if (pooling == false)
                connString += "; Pooling=false ";
            try
            {
                using (NpgsqlConnection conn = new NpgsqlConnection(connString))
                {
                    NpgsqlCommand command = new NpgsqlCommand(cmd, conn);
                    conn.Open();
                    Object scalar = command.ExecuteScalar();
                    // A query with no row gives "" instead of null, so callers can call ToString
                    // on the result directly.
                    if (scalar == null)
                        scalar = "";
                    return scalar;
                }
            }
            catch (Exception e)
            {
                // poruka is passed as the second argument of Greska.spremigresku, and the
                // connection string is logged with its password masked.
                Greska.spremigresku(ErrorMessages.Provjeri(e.Message),poruka, e.ToString(), makniLozinku("npgsqlScalar -> "+cmd + "\n" + connString));
            }
            // Errors also give "", so the existence checks that test "is true" return false when
            // the query fails.
            return "";
        }



        // kreiraj novu shemu
        public static void kreirajNovuSchemu(String koja, String novaShema, String connString = "")
        {
            if (connString == "")
                connString = Postavke.UcitajConnectionString(null);
            // For example, koja "trgovina" and novaShema "2" give trgovina_2, which
            // poShemama("trgovina") and vratiSheme then find by prefix.
            novaShema = koja + "_" + novaShema;
            Baze.dodajShemu(novaShema, connString);
        }

        /// <summary>
        /// polja rows need the columns from kreirajPoljaDataTable and innerjoin rows the columns
        /// from kreirajInnerJoinDataTable. For example, rows (iznos, Ukupno, sum) and (kupac,
        /// Kupac, no sum) with from racuni and group kupac give SELECT SUM(iznos) as "Ukupno",
        /// kupac as "Kupac" FROM racuni GROUP BY kupac.
        /// </summary>
        public static string kreirajSelect(DataTable polja, string from, DataTable innerjoin, string where, string group, string order)
        {
            string cmd = "SELECT ";
            foreach (DataRow r in polja.Rows)
            {
                // sum is cast straight to bool, so every polja row must have it set; the same
                // holds for leftjoin in innerjoin rows.
                if ((bool)r["sum"])
                    cmd += "SUM(";
                cmd += r["naziv"]?.ToString();
                if ((bool)r["sum"])
                    cmd += ")";
                cmd += " as \"" + r["as"]?.ToString() + "\", ";

            }
            // Drops the ", " left after the last field.
            cmd = cmd.Remove(cmd.Length - 2, 2);
            cmd += " FROM " + from;
            foreach (DataRow r in innerjoin.Rows)
            {
                if (!(bool)r["leftjoin"])
                    cmd += " INNER JOIN ";
                else
                    cmd += " LEFT OUTER JOIN ";
                cmd += r["tablica"]?.ToString() + " ON " + r["uvjet"]?.ToString();
            }
            // An empty string for where, group or order leaves that clause out.
            if (where != "")
                cmd += " WHERE " + where;
            if (group != "")
                cmd += " GROUP BY " + group;
            if (order != "")
                cmd += " ORDER BY " + order;

            return cmd;
        }



        /// <summary>
        /// Column names must match what kreirajSelect reads: naziv is the expression, as is the
        /// quoted alias, and sum wraps the expression in SUM.
        /// </summary>
        public static DataTable kreirajPoljaDataTable()
        {
            DataTable polja = new DataTable();
            polja.Columns.Add("naziv", typeof(String));
            polja.Columns.Add("as", typeof(String));
            polja.Columns.Add("sum", typeof(Boolean));
            return polja;
        }

        /// <summary>
        /// Each row adds one join. leftjoin picks LEFT OUTER JOIN over INNER JOIN, and uvjet is the
        /// ON condition.
        /// </summary>
        public static DataTable kreirajInnerJoinDataTable()
        {
            DataTable polja = new DataTable();
            polja.Columns.Add("tablica", typeof(String));
            polja.Columns.Add("uvjet", typeof(String));
            polja.Columns.Add("leftjoin", typeof(Boolean));
            return polja;
        }

    }
}
