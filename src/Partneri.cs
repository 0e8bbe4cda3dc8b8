/*
 * Looks up place data in the adresar schema of a PostgreSQL database through Npgsql. Two methods
 * each open their own connection, read one value (county name or postal code) for a place id and
 * return it as a BSTR pointer. Two fill a ComboBox from a table loaded through Baze.VratiTablicu.
 * Those two log failures through Greska.spremigresku without showing a message box.
 */
using Npgsql;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Uvijek
{
    public class Partneri : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The id is an int, so the concatenated SQL carries only an integer literal. The text is
        /// copied into an unmanaged BSTR that the caller owns and must release with
        /// Marshal.FreeBSTR. If no row matches, ExecuteScalar gives null and ToString throws out of
        /// this method.
        /// </summary>
        public static IntPtr _zupanija(string connectionstring,int mjestoid)
        {
            using (NpgsqlConnection conneka = new NpgsqlConnection(connectionstring))
            {
                conneka.Open();
                NpgsqlCommand naredbica = new NpgsqlCommand("select adresar.zupanija.naziv from adresar.zupanija inner join adresar.mjesto on adresar.mjesto.zupanijaID=zupanija.zupanijaID where adresar.mjesto.mjestoID=" + mjestoid.ToString(), conneka);

                return System.Runtime.InteropServices.Marshal.StringToBSTR(naredbica.ExecuteScalar().ToString());
            }
        }

        /// <summary>
        /// Same pattern as the county lookup: one scalar for the place id, returned as a
        /// caller-owned BSTR.
        /// </summary>
        public static IntPtr _postanskiBroj(string connectionstring, int mjestoid)
        {
            using (NpgsqlConnection conneka = new NpgsqlConnection(connectionstring))
            {
                conneka.Open();
                NpgsqlCommand naredbica = new NpgsqlCommand("select adresar.mjesto.postanskibroj from adresar.mjesto where adresar.mjesto.mjestoID=" + mjestoid.ToString(), conneka);

                return System.Runtime.InteropServices.Marshal.StringToBSTR(naredbica.ExecuteScalar().ToString());
            }
        }

        public static ComboBox comboMjesto(String connectionstring, ComboBox cb)
        {
            try
            {
                // Display text is the place name, two spaces and the postal code, so a row with
                // postal code 10000 reads "name  10000". Rows are sorted by name.
                var tblUnosMalo = Baze.VratiTablicu("SELECT naziv||'  '||postanskibroj as \"display\",mjestoid from adresar.Mjesto order by naziv", connectionstring, true);
                cb.ValueMember = "mjestoid";
                cb.DisplayMember = "display";
                cb.DataSource = tblUnosMalo;
                return cb;
            }
            catch (Exception ex)
            {
                Greska.spremigresku(ex.ToString(), false,"","");
                // On failure a new unbound ComboBox is returned, not cb, so the caller's control
                // is left as it was.
                return new ComboBox();
            }        

        }

        public static ComboBox comboZupanija(String connectionstring, ComboBox cb)
        {
            try
            {
                // No ORDER BY here, so counties appear in whatever order the database returns
                // them.
                var tblUnosMalo = Baze.VratiTablicu("SELECT naziv,zupanijaid from adresar.zupanija", connectionstring, true);
                cb.ValueMember = "zupanijaid";
                cb.DisplayMember = "naziv";
                cb.DataSource = tblUnosMalo;
                return cb;
            }
            catch (Exception ex)
            {
                Greska.spremigresku(ex.ToString(), false, "", "");
                return new ComboBox();
            } 
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
