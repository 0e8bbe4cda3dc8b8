/*
 * Dialog for choosing a database and, within it, one of its schemas. Selecting a database row
 * refills the schema grid for that database. Pressing Odaberi or double-clicking a schema copies
 * the names and descriptions into the public fields and closes with Yes. Escape closes without
 * setting them.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Uvijek
{
    /// <summary>
    /// Lists the server's databases and, for the one selected, its schemas that start with koja.
    /// Choosing sets the four public fields and closes with DialogResult.Yes.
    /// </summary>
    public class IzaberiBazu : Form
    {
        public string imebaze;
        public string opisbaze;
        public string imesheme;
        public string opissheme;
        private string koja;

        public IzaberiBazu(string koja)
        {
            InitializeComponent();
            this.koja = koja;
            // Template databases are left out, and coalesce makes a missing description an empty
            // string rather than null.
            dgvBaze.DataSource = Baze.VratiTablicu("SELECT datname AS \"Baza\", coalesce(shobj_description(oid, 'pg_database'), '') AS \"Opis\" FROM pg_database WHERE NOT datistemplate ORDER BY datname");
        }

        /// <summary>
        /// A new empty table is bound on every change, so the schema grid clears when no database
        /// row is current.
        /// </summary>
        private void dgvBaze_SelectionChanged(object sender, EventArgs e)
        {
            DataTable sheme = new DataTable();
            sheme.Columns.Add("Shema", typeof(String));
            sheme.Columns.Add("Opis", typeof(String));
            if (dgvBaze.CurrentRow != null)
            {
                string baza = dgvBaze.CurrentRow.Cells["Baza"].Value.ToString();
                // Each listed schema gets its description looked up separately in the selected
                // database.
                foreach (DataRow r in Baze.poShemama(koja, baza).Rows)
                    sheme.Rows.Add(r["schema_name"].ToString(), Baze.vratiOpisSheme(baza, r["schema_name"].ToString()));
            }
            dgvSheme.DataSource = sheme;
        }

        /// <summary>
        /// Nothing happens without a current database row. A missing schema row yields empty schema
        /// fields, yet the dialog still returns Yes.
        /// </summary>
        private void btnOdaberi_Click(object sender, EventArgs e)
        {
            if (dgvBaze.CurrentRow == null)
                return;
            imebaze = dgvBaze.CurrentRow.Cells["Baza"].Value.ToString().Trim();
            opisbaze = dgvBaze.CurrentRow.Cells["Opis"].Value.ToString().Trim();
            imesheme = dgvSheme.CurrentRow == null ? "" : dgvSheme.CurrentRow.Cells["Shema"].Value.ToString().Trim();
            opissheme = dgvSheme.CurrentRow == null ? "" : dgvSheme.CurrentRow.Cells["Opis"].Value.ToString().Trim();
            DialogResult = DialogResult.Yes;
            Close();
        }

        /// <summary>
        /// The form receives this key before the grids because KeyPreview is set. Closing here
        /// leaves DialogResult other than Yes.
        /// </summary>
        private void IzaberiBazu_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                Close();
        }

        private System.ComponentModel.IContainer components = null;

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
            this.dgvBaze = new Uvijek.dgvEnter();
            this.dgvSheme = new Uvijek.dgvEnter();
            this.btnOdaberi = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvBaze)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSheme)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvBaze
            // 
            this.dgvBaze.AllowUserToAddRows = false;
            this.dgvBaze.AllowUserToDeleteRows = false;
            this.dgvBaze.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvBaze.Location = new System.Drawing.Point(12, 12);
            this.dgvBaze.MultiSelect = false;
            this.dgvBaze.Name = "dgvBaze";
            this.dgvBaze.ReadOnly = true;
            this.dgvBaze.RowHeadersVisible = false;
            this.dgvBaze.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvBaze.Size = new System.Drawing.Size(400, 150);
            this.dgvBaze.TabIndex = 0;
            this.dgvBaze.SelectionChanged += new System.EventHandler(this.dgvBaze_SelectionChanged);
            // 
            // dgvSheme
            // 
            this.dgvSheme.AllowUserToAddRows = false;
            this.dgvSheme.AllowUserToDeleteRows = false;
            this.dgvSheme.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvSheme.Location = new System.Drawing.Point(12, 170);
            this.dgvSheme.MultiSelect = false;
            this.dgvSheme.Name = "dgvSheme";
            this.dgvSheme.ReadOnly = true;
            this.dgvSheme.RowHeadersVisible = false;
            this.dgvSheme.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvSheme.Size = new System.Drawing.Size(400, 150);
            this.dgvSheme.TabIndex = 1;
            this.dgvSheme.DoubleClick += new System.EventHandler(this.btnOdaberi_Click);
            // 
            // btnOdaberi
            // 
            this.btnOdaberi.Location = new System.Drawing.Point(312, 328);
            this.btnOdaberi.Name = "btnOdaberi";
            this.btnOdaberi.Size = new System.Drawing.Size(100, 30);
            this.btnOdaberi.TabIndex = 2;
            this.btnOdaberi.Text = "Odaberi";
            this.btnOdaberi.UseVisualStyleBackColor = true;
            this.btnOdaberi.Click += new System.EventHandler(this.btnOdaberi_Click);
            // 
            // IzaberiBazu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(424, 370);
            this.Controls.Add(this.dgvBaze);
            this.Controls.Add(this.dgvSheme);
            this.Controls.Add(this.btnOdaberi);
            this.KeyPreview = true;
            this.Name = "IzaberiBazu";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Izaberite bazu";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.IzaberiBazu_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.dgvBaze)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSheme)).EndInit();
            this.ResumeLayout(false);

        }

        private Uvijek.dgvEnter dgvBaze;
        private Uvijek.dgvEnter dgvSheme;
        private System.Windows.Forms.Button btnOdaberi;
    }
}
