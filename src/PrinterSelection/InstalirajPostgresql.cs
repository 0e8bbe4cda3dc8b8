/*
 * Modal dialog shown when PostgreSQL is missing. The user either picks and runs an installer,
 * which returns OK after the installer exits, or gives up with Abort. Cancelling the file dialog
 * leaves this dialog open, so only those two buttons or the window's own close end it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;


namespace PrinterSelection
{
    /// <summary>
    /// Says that PostgreSQL is missing and lets the user start its installer (OK) or give up
    /// (Abort).
    /// </summary>
    public class InstalirajPostgresql : System.Windows.Forms.Form
    {
        public InstalirajPostgresql()
        {
            InitializeComponent();
        }

        private void btnInstaliraj_Click(object sender, EventArgs e)
        {
            // Installer se pokreće i čeka se da završi prije nego se dijalog zatvori.
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // The UI thread blocks until the installer process exits. OK is therefore returned
                // only after installation has finished or failed.
                Process.Start(openFileDialog1.FileName).WaitForExit();
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void btnOdustani_Click(object sender, EventArgs e)
        {
            // Abort lets the caller tell a deliberate refusal apart from closing the window, which
            // gives Cancel.
            DialogResult = DialogResult.Abort;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components = null;
        private void InitializeComponent()
        {
            this.lblPoruka = new System.Windows.Forms.Label();
            this.btnInstaliraj = new System.Windows.Forms.Button();
            this.btnOdustani = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // lblPoruka
            // 
            this.lblPoruka.Location = new System.Drawing.Point(12, 12);
            this.lblPoruka.Name = "lblPoruka";
            this.lblPoruka.Size = new System.Drawing.Size(360, 40);
            this.lblPoruka.Text = "PostgreSQL nije instaliran. Programi ne mogu raditi bez PostgreSQL baze.";
            // 
            // btnInstaliraj
            // 
            this.btnInstaliraj.Location = new System.Drawing.Point(12, 60);
            this.btnInstaliraj.Name = "btnInstaliraj";
            this.btnInstaliraj.Size = new System.Drawing.Size(170, 30);
            this.btnInstaliraj.TabIndex = 0;
            this.btnInstaliraj.Text = "Instaliraj PostgreSQL";
            this.btnInstaliraj.UseVisualStyleBackColor = true;
            this.btnInstaliraj.Click += new System.EventHandler(this.btnInstaliraj_Click);
            // 
            // btnOdustani
            // 
            this.btnOdustani.Location = new System.Drawing.Point(202, 60);
            this.btnOdustani.Name = "btnOdustani";
            this.btnOdustani.Size = new System.Drawing.Size(170, 30);
            this.btnOdustani.TabIndex = 1;
            this.btnOdustani.Text = "Odustani";
            this.btnOdustani.UseVisualStyleBackColor = true;
            this.btnOdustani.Click += new System.EventHandler(this.btnOdustani_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Title = "Izaberite instalaciju PostgreSQL-a";
            // 
            // InstalirajPostgresql
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 102);
            this.Controls.Add(this.lblPoruka);
            this.Controls.Add(this.btnInstaliraj);
            this.Controls.Add(this.btnOdustani);
            this.Name = "InstalirajPostgresql";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PostgreSQL";
            this.ResumeLayout(false);

        }
        private System.Windows.Forms.Label lblPoruka;
        private System.Windows.Forms.Button btnInstaliraj;
        private System.Windows.Forms.Button btnOdustani;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
    }
}
