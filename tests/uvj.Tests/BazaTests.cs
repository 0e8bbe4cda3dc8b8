/*
 * Integration tests against a live PostgreSQL server. Each test creates its own database through
 * Pomoc.NovaBaza. Table creation through provjeri targets Baze.IMEBAZE unless a database is
 * passed, so tests that set it put it back to null at the end. Later tests rely on connections
 * defaulting to postgres. The tests cover address-book creation and repeated start-up, column
 * flags, generated SQL, copying places between databases over dblink, schema and table helpers,
 * query building and grid column hiding.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Npgsql;
using Uvijek;
using Xunit;

namespace uvj.Tests
{
    public class BazaTests
    {
        /// <summary>
        /// Runs a scalar query on the named test database. Results come back as Npgsql returns
        /// them, for example long for count(*).
        /// </summary>
        static object Skalar(string sql, string baza) => Baze.npgsqlScalar(sql, Pomoc.Veza(baza));

        // The address book as the programs create it: grupapartnera, partneri (which seeds
        // counties and places), kontakti.
        static string Adresar(string ime)
        {
            // Setting IMEBAZE makes the argument-less provjeri calls work on this new database
            // instead of postgres.
            string baza = Pomoc.NovaBaza(ime);
            Baze.IMEBAZE = baza;
            BAZA.grupapartnera().provjeri();
            BAZA.partneri().provjeri();
            BAZA.kontakti().provjeri();
            return baza;
        }

        [Fact]
        public void VezaIzPostavkiIdeNaIzabranuBazu()
        {
            string baza = Pomoc.NovaBaza("uvj_veza");
            Assert.Equal("postgres", Baze.VratiTablicu("SELECT current_database()").Rows[0][0]);
            Baze.IMEBAZE = baza;
            Assert.Equal(baza, Baze.VratiTablicu("SELECT current_database()").Rows[0][0]);
            // SERVER was filled from the settings file by the earlier connection-string calls.
            Assert.Equal("127.0.0.1", Baze.SERVER);
            // Reset so the next tests connect to postgres again.
            Baze.IMEBAZE = null;
        }

        [Fact]
        public void AdresarSeKreiraISijeJednom()
        {
            string baza = Adresar("uvj_adresar");
            // Creating partneri seeds all 21 counties.
            Assert.Equal(21L, Skalar("SELECT count(*) FROM adresar.zupanija", baza));
            // Every row of the embedded places CSV must become exactly one row in adresar.mjesto.
            int redova = Tekst.csvUDataTable(typeof(BAZA).Assembly.GetManifestResourceStream("uvj.Resources.mjesta.csv")).Rows.Count;
            Assert.Equal((long)redova, Skalar("SELECT count(*) FROM adresar.mjesto", baza));
            // Checks that places are linked to the right county, using postal code 21000 as the
            // sample.
            Assert.Equal("Splitsko dalmatinska županija", Skalar("SELECT z.naziv FROM adresar.mjesto m JOIN adresar.zupanija z USING (zupanijaid) WHERE m.postanskibroj='21000'", baza));
            foreach (string tablica in new[] { "grupapartnera", "partneri", "kontakti" })
                Assert.True(Baze.postojiTablica("adresar", tablica, Pomoc.Veza(baza)));

            string veza = Pomoc.Veza(baza);
            // A partner with only the listed columns. The three checks that follow show the
            // defaults: an empty dodataknazivu, false for ppo and null for drzava.
            Assert.True(Baze.npgsql("INSERT INTO adresar.partneri(sifra,naziv,mjestoid,ulica,broj_ulice,oib,porezni_broj,ziro_racun,napomena) VALUES (1,'Obrt',1,'Ulica','1','12345678901','','','')", veza));
            Assert.Equal("", Skalar("SELECT dodataknazivu FROM adresar.partneri", baza));
            Assert.Equal(false, Skalar("SELECT ppo FROM adresar.partneri", baza));
            Assert.Equal(DBNull.Value, Skalar("SELECT drzava FROM adresar.partneri", baza));
            using (var con = new NpgsqlConnection(veza))
            {
                con.Open();
                // no naziv: NOT NULL; the same sifra again: UNIQUE; an unknown place: foreign key
                Assert.Throws<PostgresException>(() => new NpgsqlCommand("INSERT INTO adresar.partneri(sifra,mjestoid,ulica,broj_ulice,oib,porezni_broj,ziro_racun,napomena) VALUES (2,1,'','','','','','')", con).ExecuteNonQuery());
                Assert.Throws<PostgresException>(() => new NpgsqlCommand("INSERT INTO adresar.partneri(sifra,naziv,mjestoid,ulica,broj_ulice,oib,porezni_broj,ziro_racun,napomena) VALUES (1,'Drugi',1,'','','','','','')", con).ExecuteNonQuery());
                Assert.Throws<PostgresException>(() => new NpgsqlCommand("INSERT INTO adresar.partneri(sifra,naziv,mjestoid,ulica,broj_ulice,oib,porezni_broj,ziro_racun,napomena) VALUES (3,'Treći',99999,'','','','','','')", con).ExecuteNonQuery());
            }

            // a second start changes nothing
            BAZA.grupapartnera().provjeri();
            // The second run must neither reseed places nor remove the inserted partner.
            BAZA.partneri().provjeri();
            BAZA.kontakti().provjeri();
            Assert.Equal((long)redova, Skalar("SELECT count(*) FROM adresar.mjesto", baza));
            // Exactly one partner remains, so the failed inserts above left nothing behind.
            Assert.Equal(1L, Skalar("SELECT count(*) FROM adresar.partneri", baza));
            Baze.IMEBAZE = null;
        }

        [Fact]
        public void ProvjeriDodajeOznaceneKoloneNaPostojecuTablicu()
        {
            string baza = Pomoc.NovaBaza("uvj_kolone");
            // Passing the database explicitly works without setting IMEBAZE.
            BAZA.banka().provjeri(baza);
            Assert.True(Baze.postojiTablica("maticni_virmani", "banka", Pomoc.Veza(baza)));
            // model is nullable while naziv is NOT NULL, as the table definition gives them.
            Assert.Equal("YES", Skalar("SELECT is_nullable FROM information_schema.columns WHERE table_name='banka' AND column_name='model'", baza));
            Assert.Equal("NO", Skalar("SELECT is_nullable FROM information_schema.columns WHERE table_name='banka' AND column_name='naziv'", baza));

            Baze.Baza banka = BAZA.banka();
            // Only a column added with provj: true is added to a table that already exists. The
            // unflagged one never appears.
            banka.dodajKolonu("swift", "varchar(11)", "'-'", provj: true);
            banka.dodajKolonu("neoznacena", "varchar(11)");
            banka.provjeri(baza);
            // The default is compared in PostgreSQL's own form, with the varchar cast.
            Assert.Equal("'-'::character varying", Skalar("SELECT column_default FROM information_schema.columns WHERE table_name='banka' AND column_name='swift'", baza));
            Assert.Equal(0L, Skalar("SELECT count(*) FROM information_schema.columns WHERE table_name='banka' AND column_name='neoznacena'", baza));
        }

        [Fact]
        public void NaredbeZaUnosIPromjenu()
        {
            Baze.Baza zupanija = BAZA.zupanija();
            // The key column zupanijaid is left out of both the column list and the SET list. The
            // update uses the WHERE text exactly as given.
            Assert.Equal("INSERT INTO adresar.zupanija(naziv, sifra) VALUES(@naziv, @sifra)", zupanija.kreirajCmdInsert());
            Assert.Equal("UPDATE adresar.zupanija SET naziv=@naziv, sifra=@sifra WHERE zupanijaid=@zupanijaid", zupanija.kreirajCmdUpdate("zupanijaid=@zupanijaid"));
        }

        [Fact]
        public void PrijenosMjestaIzDrugeBaze()
        {
            string izvor = Adresar("uvj_izvor");
            string cilj = Pomoc.NovaBaza("uvj_cilj");
            string veza = Pomoc.Veza(cilj);
            // The target needs counties 1 to 21 before places can reference them.
            BAZA.zupanija().provjeri(cilj);
            Assert.True(Baze.npgsql("INSERT INTO adresar.zupanija(zupanijaid,naziv,sifra) SELECT g, 'Ž' || g, '' FROM generate_series(1,21) g", veza));
            BAZA.mjesto().provjeri(cilj);
            // The dblink extension must exist in the target for the insert and update strings to
            // run.
            Assert.True(Baze.npgsql("CREATE EXTENSION dblink", veza));
            Baze.Baza mjesto = BAZA.mjesto();
            // The generated dblink connection contains the source database, user, password and
            // host.
            Assert.Contains("dbname=uvj_izvor user=postgres password=changeme host=127.0.0.1", mjesto.dblinkString(izvor, "adresar", "", ""));

            Assert.True(Baze.npgsql(mjesto.insertString("adresar", "127.0.0.1", izvor), veza));
            // Running the same insert twice still leaves the source's count, so rows already
            // copied are skipped.
            Assert.True(Baze.npgsql(mjesto.insertString("adresar", "127.0.0.1", izvor), veza));
            Assert.Equal(Skalar("SELECT count(*) FROM adresar.mjesto", izvor), Skalar("SELECT count(*) FROM adresar.mjesto", cilj));

            // A name changed in the source reaches the target through updateString. Target rows
            // are matched by prijenosid, which holds the source mjestoid.
            Baze.npgsql("UPDATE adresar.mjesto SET naziv='Spalato' WHERE postanskibroj='21000'", Pomoc.Veza(izvor));
            Assert.True(Baze.npgsql(mjesto.updateString("adresar", "127.0.0.1", izvor), veza));
            Assert.Equal("Spalato", Skalar("SELECT naziv FROM adresar.mjesto WHERE prijenosid=(SELECT mjestoid FROM dblink('dbname=uvj_izvor user=postgres password=changeme host=127.0.0.1', 'SELECT mjestoid FROM adresar.mjesto WHERE postanskibroj=''21000''') AS a(mjestoid integer))", cilj));
            // Reset because Adresar set IMEBAZE to the source database.
            Baze.IMEBAZE = null;
        }

        [Fact]
        public void PomocneNaredbeZaShemeITablice()
        {
            string baza = Pomoc.NovaBaza("uvj_ddl");
            string veza = Pomoc.Veza(baza);
            Assert.True(Baze.postojiBaza(baza));
            Assert.False(Baze.postojiBaza("uvj_nema"));
            // This creates the numbered schema trgovina_2. dodajShemu is then called twice to show
            // a repeated call does not throw.
            Baze.kreirajNovuSchemu("trgovina", "2", veza);
            Baze.dodajShemu("trgovina", veza);
            Baze.dodajShemu("trgovina", veza);
            Assert.True(Baze.postojiShema("trgovina_2", baza));
            // Both trgovina and trgovina_2 are listed, so poShemama matches schemas by the given
            // start.
            Assert.Equal(2, Baze.poShemama("trgovina", baza).Rows.Count);

            Baze.dodajTablicu("trgovina.roba", "robaid", "serial", veza);
            Baze.dodajTablicu("trgovina.grupa", "grupaid", "serial", veza);
            Baze.dodajKolonu("trgovina.roba", "sifra", "varchar(10)", "''", veza, uvjet: "UNIQUE");
            // A second add of an existing column does not throw.
            Baze.dodajKolonu("trgovina.roba", "sifra", "varchar(10)", "''", veza, uvjet: "UNIQUE");
            // Passing a table makes grupaid a foreign key to trgovina.grupa.
            Baze.dodajKolonu("trgovina.roba", "grupaid", "integer", "", veza, "trgovina.grupa");
            Baze.preimenujKolonu("trgovina.roba", "sifra", "kod", veza);
            Baze.promijeniTip("trgovina.roba", "kod", "TYPE varchar(20)", veza);
            Baze.dodajIndex("trgovina", "roba", "kod,grupaid", veza);
            // The index is named from the table and columns as roba_kod_grupaid_idx, and two calls
            // leave only one.
            Baze.dodajIndex("trgovina", "roba", "kod,grupaid", veza);
            Assert.Equal(20, Skalar("SELECT character_maximum_length FROM information_schema.columns WHERE table_name='roba' AND column_name='kod'", baza));
            Assert.Equal(1L, Skalar("SELECT count(*) FROM pg_indexes WHERE indexname='roba_kod_grupaid_idx'", baza));
            Assert.True(Baze.npgsql("INSERT INTO trgovina.roba(kod) VALUES ('a')", veza));
            using (var con = new NpgsqlConnection(veza))
            {
                con.Open();
                // A duplicate kod breaks the UNIQUE constraint.
                Assert.Throws<PostgresException>(() => new NpgsqlCommand("INSERT INTO trgovina.roba(kod) VALUES ('a')", con).ExecuteNonQuery());
                // No grupa row with id 7 exists, so the foreign key rejects it.
                Assert.Throws<PostgresException>(() => new NpgsqlCommand("INSERT INTO trgovina.roba(kod, grupaid) VALUES ('b', 7)", con).ExecuteNonQuery());
            }

            // The table moves to trgovina_2 and no longer exists in trgovina.
            Baze.promijeniShemu("roba", "trgovina", "trgovina_2", veza);
            Assert.True(Baze.postojiTablica("trgovina_2", "roba", veza));
            Assert.False(Baze.postojiTablica("trgovina", "roba", veza));
        }

        [Fact]
        public void UpitiISastavljeniSelect()
        {
            string baza = Pomoc.NovaBaza("uvj_upiti");
            string veza = Pomoc.Veza(baza);
            Assert.True(Baze.npgsql("CREATE TABLE t (id serial PRIMARY KEY, naziv text, iznos numeric); CREATE TABLE g (id integer, grupa text)", veza, false));
            Assert.True(Baze.npgsql("INSERT INTO t(naziv, iznos) VALUES ('a', 1.5), ('b', 2), ('c', 4); INSERT INTO g VALUES (1, 'x'), (2, 'x')", veza));
            Assert.Equal(3L, Baze.npgsqlScalar("SELECT count(*) FROM t", veza, false));
            // A query with no row gives an empty string rather than null.
            Assert.Equal("", Baze.npgsqlScalar("SELECT 1 WHERE false", veza));
            Assert.True(Baze.Postoji("t", "naziv='b'", "", veza));
            // Row 'b' has id 2. When the only matching row is the one with the given id value,
            // Postoji returns false.
            Assert.False(Baze.Postoji("t", "naziv='b'", "", veza, "id", 2));

            DataTable polja = Baze.kreirajPoljaDataTable();
            // Each field row holds an expression, an alias and a flag. A true flag wraps the
            // expression in SUM.
            polja.Rows.Add("g.grupa", "Grupa", false);
            polja.Rows.Add("t.iznos", "Iznos", true);
            DataTable spojevi = Baze.kreirajInnerJoinDataTable();
            spojevi.Rows.Add("g", "g.id=t.id", false);
            string upit = Baze.kreirajSelect(polja, "t", spojevi, "t.iznos>0", "g.grupa", "g.grupa");
            Assert.Equal("SELECT g.grupa as \"Grupa\", SUM(t.iznos) as \"Iznos\" FROM t INNER JOIN g ON g.id=t.id WHERE t.iznos>0 GROUP BY g.grupa ORDER BY g.grupa", upit);
            DataTable zbroj = Baze.VratiTablicu(upit, veza, false);
            // Only ids 1 and 2 have a g row, so the inner join drops 'c' and the sum is 1.5 + 2 =
            // 3.5.
            Assert.Equal(3.5m, zbroj.Rows[0]["Iznos"]);
        }

        [Fact]
        public void AdresaPosluziteljaISkriveneKolone()
        {
            Assert.Equal("127.0.0.1", Baze.vratiIP("127.0.0.1"));
            // A host name is resolved to its IPv4 address, and an empty input gives an empty
            // string.
            Assert.Equal("127.0.0.1", Baze.vratiIP("localhost"));
            Assert.Equal("", Baze.vratiIP(""));

            var tablica = new DataTable();
            tablica.Columns.Add("naziv");
            tablica.Columns.Add("__id");
            tablica.Columns.Add("__aktivan", typeof(bool));
            using (var forma = new Form())
            {
                var grid = new dgvEnter { DataSource = tablica };
                var obican = new DataGridView { DataSource = tablica };
                forma.Controls.AddRange(new Control[] { grid, obican });
                // The form is shown so the grids create their columns before they are hidden.
                forma.Show();
                // Columns whose names start with "__" are hidden in both dgvEnter and a plain
                // DataGridView, while other columns stay visible.
                Baze.MakniKolone(grid);
                Assert.True(grid.Columns["naziv"].Visible);
                Assert.False(grid.Columns["__id"].Visible);
                Baze.MakniKolone(obican);
                Assert.False(obican.Columns["__aktivan"].Visible);
            }
        }
    }
}
