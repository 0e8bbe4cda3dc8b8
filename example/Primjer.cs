/*
 * Starts the address-book sample. It makes sure a settings file exists, lets the user pick a
 * database, and creates or updates the address-book tables. It then shows a form with a combo of
 * places, a printer/PDF chooser and a button that prints the place list.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PrinterSelection;
using Uvijek;

// Primjer: postavke baze, izbor baze i sheme, adresar, mjesta u kombiniranom polju i njihov ispis.
static class Primjer
{
    [STAThread]
    static void Main()
    {
        // The settings file must exist before a database is chosen, because every connection
        // string is built from it.
        if (!File.Exists(Postavke.imeOpcePostavke()))
            new PostavkeBaze().ShowDialog();
        // If no database is chosen, the program ends before any table is touched.
        if (!Baze.birajBazu("trgovina"))
            return;
        // Group tables come before partners, and partners before contacts. The tests create them
        // in the same order.
        BAZA.grupapartnera().provjeri();
        BAZA.partneri().provjeri();
        BAZA.kontakti().provjeri();

        Form forma = new Form { Text = "Adresar - " + Baze.IMEBAZE, Width = 420, Height = 160 };
        ComboBox mjesta = Partneri.comboMjesto(Postavke.UcitajConnectionString(), new ComboBox { Left = 10, Top = 10, Width = 250 });
        UCIzaberiPrinter_PDF izbor = new UCIzaberiPrinter_PDF { Left = 280, Top = 10 };
        Button ispis = new Button { Text = "Ispiši mjesta", Left = 10, Top = 60, Width = 250 };
        // rpad pads each value to a fixed width (30, 15 and 30 characters), so the printed columns
        // line up.
        ispis.Click += (s, e) => printer.posaljiTablicuNaIspis(Baze.VratiTablicu(
            "SELECT rpad(naziv, 30) AS \"Naziv\", rpad(postanskibroj, 15) AS \"Poštanski broj\", rpad(opcina, 30) AS \"Općina\" FROM adresar.mjesto ORDER BY naziv"),
            "Mjesta", new string[0]);
        forma.Controls.AddRange(new Control[] { mjesta, izbor, ispis });
        Application.Run(forma);
    }
}
