/*
 * Password gate for up to five sections. Each password is encrypted with Postavke.sifriraj and
 * stored as attribute s of element sN in an XML file in the eureka folder, named from the last
 * entry of nazivi. provjeri sets the shared file name and section index, then shows the dialog
 * only if that section has a non-blank password. Pressing Enter compares the typed text and closes
 * the dialog with Yes or No. The change button checks the section-1 password, then reveals
 * editable boxes filled from the file. Spremi rewrites the whole file from those boxes.
 */
using Npgsql;
using System;
using System.Windows.Forms;
using System.Xml.Linq;
using System.IO;
using System.Drawing;
using PdfSharp;
using System.Numerics;
using PrinterSelection;

namespace Uvijek
{
    public class Sifra : Form
    {
        /// <summary>
        /// Static, set by provjeri before the dialog is built; the Enter handler checks this
        /// section, shared across all instances.
        /// </summary>
        public static int KOJA;
        /// <summary>
        /// Static, so the static helpers can use it before any instance exists; e.g. nazivi
        /// {"A","B","1"} gives "stanje1.xml".
        /// </summary>
        private static string nazivDatoteke;

        private System.Windows.Forms.TextBox tbSifra;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnPromjenaLozinke;
        private System.Windows.Forms.GroupBox grpPodaci;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lbl1;
        private System.Windows.Forms.TextBox tbSifra1;
        private System.Windows.Forms.Label lbl5;
        private System.Windows.Forms.TextBox tbSifra5;
        private System.Windows.Forms.Label lbl4;
        private System.Windows.Forms.TextBox tbSifra4;
        private System.Windows.Forms.Label lbl3;
        private System.Windows.Forms.TextBox tbSifra3;
        private System.Windows.Forms.Label lbl2;
        private System.Windows.Forms.TextBox tbSifra2;
        private Button btnSpremi;
        private System.ComponentModel.IContainer components = null;

        public Sifra(string[] nazivi)
        {
            InitializeComponent();

            // Height 118 collapses the form to the single password row; the edit group needs 380.
            Height = 118;
            nazivDatoteke = "stanje" + nazivi[nazivi.Length - 1] + ".xml";
            // Every entry but the last labels one row, so three entries show rows 1 and 2; more
            // than six entries make Find return an empty array and indexing throws. Which rows are
            // visible decides which sN elements btnSpremi later writes.
            for (int i = 0; i < nazivi.Length - 1; i++)
            {
                ((System.Windows.Forms.Label)grpPodaci.Controls.Find("lbl" + (i + 1).ToString(), true)[0]).Text = nazivi[i];
                ((System.Windows.Forms.Label)grpPodaci.Controls.Find("lbl" + (i + 1).ToString(), true)[0]).Visible = true;
                ((System.Windows.Forms.TextBox)grpPodaci.Controls.Find("tbSifra" + (i + 1).ToString(), true)[0]).Visible = true;

            }

        }

        /// <summary>
        /// Returns true without showing the dialog when the stored password for section koja is
        /// blank. A missing file yields non-blank text, so the dialog is shown.
        /// </summary>
        public static bool provjeri(int koja, string[] nazivi)
        {
            nazivDatoteke = "stanje" + nazivi[nazivi.Length - 1] + ".xml";
            KOJA = koja;
            // Trim makes a whitespace-only stored password count as none. If the file exists but
            // lacks element sN, Element returns null and the Attribute call throws.
            if (vratiSifru(KOJA).Trim() != "")
            {
                using (Sifra sifra = new Sifra(nazivi))
                {
                    sifra.ShowDialog();
                    // Closing with the window button leaves DialogResult other than Yes, so that
                    // path returns false.
                    if (sifra.DialogResult == DialogResult.Yes)
                        return true;
                    else
                        return false;
                }
            }
            else
                return true;
        }

        private void btnPromjenaLozinke_Click(object sender, EventArgs e)
        {
            //sifra se provjerava tek kada se klikne na gumb promjeni lozinku
            if (provjeriSifru(1, tbSifra.Text))
            {
                // The edit boxes have no PasswordChar, so decrypted passwords are shown in plain
                // text; only visible rows are filled.
                this.Height = 380;
                grpPodaci.Visible = true;
                if (tbSifra1.Visible == true)
                    tbSifra1.Text = vratiSifru(1);
                if (tbSifra2.Visible == true)
                    tbSifra2.Text = vratiSifru(2);
                if (tbSifra3.Visible == true)
                    tbSifra3.Text = vratiSifru(3);
                if (tbSifra4.Visible == true)
                    tbSifra4.Text = vratiSifru(4);
                if (tbSifra5.Visible == true)
                    tbSifra5.Text = vratiSifru(5);
            }
            // Focus returns to the password box whether or not the check passed, and a failed
            // check gives no message.
            tbSifra.Focus();
        }

        /// <summary>
        /// Exact, case-sensitive comparison with no trimming, whereas saved values are trimmed
        /// before encryption.
        /// </summary>
        public bool provjeriSifru(int koja, string sifra)
        {
            if (vratiSifru(koja) == sifra)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reloads and parses the file on every call, so opening the edit group reads it up to five
        /// times. A missing file returns fixed non-blank text, which provjeri treats as a protected
        /// section.
        /// </summary>
        private static string vratiSifru(int koja)
        {
            if (File.Exists(AppUtilities.dirhome() + "eureka" + AppUtilities.dir() + nazivDatoteke))
            {
                XElement stanje = XElement.Load(AppUtilities.dirhome() + "eureka" + AppUtilities.dir() + nazivDatoteke);
                return Postavke.desifriraj(stanje.Element("s" + koja.ToString()).Attribute("s").Value);
            }
            return "nema šifre";
        }

        /// <summary>
        /// Each dialog allows one attempt: a match ends it with Yes, a mismatch shows a message and
        /// ends it with No.
        /// </summary>
        private void tbSifra_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                if (provjeriSifru(KOJA, tbSifra.Text))
                    DialogResult = DialogResult.Yes;
                else
                {
                    MessageBox.Show("Nije upisana odgovarajuća lozinka");
                    DialogResult = DialogResult.No;
                }

                this.Close();
            }
        }

        private void btnSpremi_Click(object sender, EventArgs e)
        {
            // A fresh root holds only the visible rows, so saving replaces the file and drops
            // elements for hidden rows; a two-row dialog writes only s1 and s2. An empty box
            // stores encrypted empty text, which provjeri then treats as unprotected.
            var xDoc = new XElement("root");

            if (tbSifra1.Visible == true)
                xDoc.Add(new XElement("s1", new XAttribute("s", Postavke.sifriraj(tbSifra1.Text.Trim()))));
            if (tbSifra2.Visible == true)
                xDoc.Add(new XElement("s2", new XAttribute("s", Postavke.sifriraj(tbSifra2.Text.Trim()))));
            if (tbSifra3.Visible == true)
                xDoc.Add(new XElement("s3", new XAttribute("s", Postavke.sifriraj(tbSifra3.Text.Trim()))));
            if (tbSifra4.Visible == true)
                xDoc.Add(new XElement("s4", new XAttribute("s", Postavke.sifriraj(tbSifra4.Text.Trim()))));
            if (tbSifra5.Visible == true)
                xDoc.Add(new XElement("s5", new XAttribute("s", Postavke.sifriraj(tbSifra5.Text.Trim()))));

            xDoc.Save(AppUtilities.dirhome() + "eureka" + AppUtilities.dir() + nazivDatoteke);

            grpPodaci.Visible = false;
            tbSifra.Focus();
            this.Height = 118;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// tbSifra masks input, while the five edit boxes do not; every row and the group start
        /// hidden until the constructor and the change button reveal them.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbSifra = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnPromjenaLozinke = new System.Windows.Forms.Button();
            this.grpPodaci = new System.Windows.Forms.GroupBox();
            this.btnSpremi = new System.Windows.Forms.Button();
            this.lbl5 = new System.Windows.Forms.Label();
            this.tbSifra5 = new System.Windows.Forms.TextBox();
            this.lbl4 = new System.Windows.Forms.Label();
            this.tbSifra4 = new System.Windows.Forms.TextBox();
            this.lbl3 = new System.Windows.Forms.Label();
            this.tbSifra3 = new System.Windows.Forms.TextBox();
            this.lbl2 = new System.Windows.Forms.Label();
            this.tbSifra2 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lbl1 = new System.Windows.Forms.Label();
            this.tbSifra1 = new System.Windows.Forms.TextBox();
            this.grpPodaci.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbSifra
            // 
            this.tbSifra.Location = new System.Drawing.Point(100, 25);
            this.tbSifra.Name = "tbSifra";
            this.tbSifra.PasswordChar = '*';
            this.tbSifra.Size = new System.Drawing.Size(169, 20);
            this.tbSifra.TabIndex = 0;
            this.tbSifra.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbSifra_KeyUp);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(79, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Unesite lozinku";
            // 
            // btnPromjenaLozinke
            // 
            this.btnPromjenaLozinke.Location = new System.Drawing.Point(294, 23);
            this.btnPromjenaLozinke.Name = "btnPromjenaLozinke";
            this.btnPromjenaLozinke.Size = new System.Drawing.Size(133, 22);
            this.btnPromjenaLozinke.TabIndex = 2;
            this.btnPromjenaLozinke.Text = "Unos/ promjena lozinke";
            this.btnPromjenaLozinke.UseVisualStyleBackColor = true;
            this.btnPromjenaLozinke.Click += new System.EventHandler(this.btnPromjenaLozinke_Click);
            // 
            // grpPodaci
            // 
            this.grpPodaci.Controls.Add(this.btnSpremi);
            this.grpPodaci.Controls.Add(this.lbl5);
            this.grpPodaci.Controls.Add(this.tbSifra5);
            this.grpPodaci.Controls.Add(this.lbl4);
            this.grpPodaci.Controls.Add(this.tbSifra4);
            this.grpPodaci.Controls.Add(this.lbl3);
            this.grpPodaci.Controls.Add(this.tbSifra3);
            this.grpPodaci.Controls.Add(this.lbl2);
            this.grpPodaci.Controls.Add(this.tbSifra2);
            this.grpPodaci.Controls.Add(this.label4);
            this.grpPodaci.Controls.Add(this.label3);
            this.grpPodaci.Controls.Add(this.lbl1);
            this.grpPodaci.Controls.Add(this.tbSifra1);
            this.grpPodaci.Location = new System.Drawing.Point(12, 51);
            this.grpPodaci.Name = "grpPodaci";
            this.grpPodaci.Size = new System.Drawing.Size(415, 272);
            this.grpPodaci.TabIndex = 3;
            this.grpPodaci.TabStop = false;
            this.grpPodaci.Visible = false;
            // 
            // btnSpremi
            // 
            this.btnSpremi.Location = new System.Drawing.Point(6, 237);
            this.btnSpremi.Name = "btnSpremi";
            this.btnSpremi.Size = new System.Drawing.Size(94, 29);
            this.btnSpremi.TabIndex = 4;
            this.btnSpremi.Text = "Spremi";
            this.btnSpremi.UseVisualStyleBackColor = true;
            this.btnSpremi.Click += new System.EventHandler(this.btnSpremi_Click);
            // 
            // lbl5
            // 
            this.lbl5.AutoSize = true;
            this.lbl5.Location = new System.Drawing.Point(6, 190);
            this.lbl5.Name = "lbl5";
            this.lbl5.Size = new System.Drawing.Size(177, 13);
            this.lbl5.TabIndex = 15;
            this.lbl5.Text = "Knjiženje po postojećem dokumentu";
            this.lbl5.Visible = false;
            // 
            // tbSifra5
            // 
            this.tbSifra5.Location = new System.Drawing.Point(240, 187);
            this.tbSifra5.Name = "tbSifra5";
            this.tbSifra5.Size = new System.Drawing.Size(159, 20);
            this.tbSifra5.TabIndex = 14;
            this.tbSifra5.Visible = false;
            // 
            // lbl4
            // 
            this.lbl4.AutoSize = true;
            this.lbl4.Location = new System.Drawing.Point(6, 161);
            this.lbl4.Name = "lbl4";
            this.lbl4.Size = new System.Drawing.Size(94, 13);
            this.lbl4.TabIndex = 13;
            this.lbl4.Text = "Storno dokumenta";
            this.lbl4.Visible = false;
            // 
            // tbSifra4
            // 
            this.tbSifra4.Location = new System.Drawing.Point(240, 158);
            this.tbSifra4.Name = "tbSifra4";
            this.tbSifra4.Size = new System.Drawing.Size(159, 20);
            this.tbSifra4.TabIndex = 12;
            this.tbSifra4.Visible = false;
            // 
            // lbl3
            // 
            this.lbl3.AutoSize = true;
            this.lbl3.Location = new System.Drawing.Point(6, 132);
            this.lbl3.Name = "lbl3";
            this.lbl3.Size = new System.Drawing.Size(148, 13);
            this.lbl3.TabIndex = 11;
            this.lbl3.Text = "Pregled po dokumentu/ robi ..";
            this.lbl3.Visible = false;
            // 
            // tbSifra3
            // 
            this.tbSifra3.Location = new System.Drawing.Point(240, 129);
            this.tbSifra3.Name = "tbSifra3";
            this.tbSifra3.Size = new System.Drawing.Size(159, 20);
            this.tbSifra3.TabIndex = 10;
            this.tbSifra3.Visible = false;
            // 
            // lbl2
            // 
            this.lbl2.AutoSize = true;
            this.lbl2.Location = new System.Drawing.Point(6, 103);
            this.lbl2.Name = "lbl2";
            this.lbl2.Size = new System.Drawing.Size(98, 13);
            this.lbl2.TabIndex = 9;
            this.lbl2.Text = "Blagajnički izvještaj";
            this.lbl2.Visible = false;
            // 
            // tbSifra2
            // 
            this.tbSifra2.Location = new System.Drawing.Point(240, 100);
            this.tbSifra2.Name = "tbSifra2";
            this.tbSifra2.Size = new System.Drawing.Size(159, 20);
            this.tbSifra2.TabIndex = 8;
            this.tbSifra2.Visible = false;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.DarkRed;
            this.label4.Location = new System.Drawing.Point(6, 29);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(293, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Ako ne želite ograničiti pristup, polje za unos ostavite prazno.";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.DarkRed;
            this.label3.Location = new System.Drawing.Point(6, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(383, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Unesite lozinke za preglede, izvještaje i postavke kojima želite ograničiti pristu" +
    "p. ";
            // 
            // lbl1
            // 
            this.lbl1.AutoSize = true;
            this.lbl1.Location = new System.Drawing.Point(6, 74);
            this.lbl1.Name = "lbl1";
            this.lbl1.Size = new System.Drawing.Size(228, 13);
            this.lbl1.TabIndex = 5;
            this.lbl1.Text = "Promjena šifre, postavke, trgovci, dokumenti ...";
            this.lbl1.Visible = false;
            // 
            // tbSifra1
            // 
            this.tbSifra1.Location = new System.Drawing.Point(240, 71);
            this.tbSifra1.Name = "tbSifra1";
            this.tbSifra1.Size = new System.Drawing.Size(159, 20);
            this.tbSifra1.TabIndex = 4;
            this.tbSifra1.Visible = false;
            // 
            // Sifra
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(442, 354);
            this.Controls.Add(this.grpPodaci);
            this.Controls.Add(this.btnPromjenaLozinke);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbSifra);
            this.Name = "Sifra";
            this.Text = "Lozinka!";
            this.grpPodaci.ResumeLayout(false);
            this.grpPodaci.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
