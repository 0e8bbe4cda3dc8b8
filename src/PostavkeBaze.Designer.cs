namespace Uvijek
{
    partial class PostavkeBaze
    {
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
            this.components = new System.ComponentModel.Container();
            this.tabControlPostavke = new System.Windows.Forms.TabControl();
            this.mreza = new System.Windows.Forms.TabPage();
            this.checkBoxPostgresql = new System.Windows.Forms.CheckBox();
            this.label13 = new System.Windows.Forms.Label();
            this.tbMaxLocks = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.tbMapaBin = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.tbMapaBaza = new System.Windows.Forms.TextBox();
            this.btnPostaviTrenutno = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.tbPort = new System.Windows.Forms.TextBox();
            this.checkBoxUserName = new System.Windows.Forms.CheckBox();
            this.lblShema = new System.Windows.Forms.Label();
            this.tbShema = new System.Windows.Forms.TextBox();
            this.lblSifra = new System.Windows.Forms.Label();
            this.tbSifra = new System.Windows.Forms.TextBox();
            this.lblKorisnickoIme = new System.Windows.Forms.Label();
            this.tbKorisnickoIme = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tbPutanjaDoBaze = new System.Windows.Forms.TextBox();
            this.lblSQLIme = new System.Windows.Forms.Label();
            this.tbSQLIme = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.btnSpremiOpce = new System.Windows.Forms.Button();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.tabControlPostavke.SuspendLayout();
            this.mreza.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControlPostavke
            // 
            this.tabControlPostavke.Controls.Add(this.mreza);
            this.tabControlPostavke.Location = new System.Drawing.Point(1, 12);
            this.tabControlPostavke.Name = "tabControlPostavke";
            this.tabControlPostavke.SelectedIndex = 0;
            this.tabControlPostavke.Size = new System.Drawing.Size(408, 425);
            this.tabControlPostavke.TabIndex = 25;
            // 
            // mreza
            // 
            this.mreza.BackColor = System.Drawing.Color.WhiteSmoke;
            this.mreza.Controls.Add(this.checkBoxPostgresql);
            this.mreza.Controls.Add(this.label13);
            this.mreza.Controls.Add(this.tbMaxLocks);
            this.mreza.Controls.Add(this.label11);
            this.mreza.Controls.Add(this.tbMapaBin);
            this.mreza.Controls.Add(this.label12);
            this.mreza.Controls.Add(this.tbMapaBaza);
            this.mreza.Controls.Add(this.btnPostaviTrenutno);
            this.mreza.Controls.Add(this.label9);
            this.mreza.Controls.Add(this.tbPort);
            this.mreza.Controls.Add(this.checkBoxUserName);
            this.mreza.Controls.Add(this.lblShema);
            this.mreza.Controls.Add(this.tbShema);
            this.mreza.Controls.Add(this.lblSifra);
            this.mreza.Controls.Add(this.tbSifra);
            this.mreza.Controls.Add(this.lblKorisnickoIme);
            this.mreza.Controls.Add(this.tbKorisnickoIme);
            this.mreza.Controls.Add(this.label1);
            this.mreza.Controls.Add(this.tbPutanjaDoBaze);
            this.mreza.Controls.Add(this.lblSQLIme);
            this.mreza.Controls.Add(this.tbSQLIme);
            this.mreza.Location = new System.Drawing.Point(4, 22);
            this.mreza.Name = "mreza";
            this.mreza.Padding = new System.Windows.Forms.Padding(3);
            this.mreza.Size = new System.Drawing.Size(400, 399);
            this.mreza.TabIndex = 1;
            this.mreza.Text = "Baza";
            // 
            // checkBoxPostgresql
            // 
            this.checkBoxPostgresql.AutoSize = true;
            this.checkBoxPostgresql.Location = new System.Drawing.Point(10, 343);
            this.checkBoxPostgresql.Name = "checkBoxPostgresql";
            this.checkBoxPostgresql.Size = new System.Drawing.Size(198, 17);
            this.checkBoxPostgresql.TabIndex = 80;
            this.checkBoxPostgresql.Text = "Provjeri da li je PostgreSQL instaliran";
            this.checkBoxPostgresql.UseVisualStyleBackColor = true;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(7, 247);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(59, 13);
            this.label13.TabIndex = 78;
            this.label13.Text = "Max Locks";
            // 
            // tbMaxLocks
            // 
            this.tbMaxLocks.Location = new System.Drawing.Point(109, 244);
            this.tbMaxLocks.Name = "tbMaxLocks";
            this.tbMaxLocks.Size = new System.Drawing.Size(275, 20);
            this.tbMaxLocks.TabIndex = 79;
            this.tbMaxLocks.Text = "4096";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(7, 227);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(123, 13);
            this.label11.TabIndex = 75;
            this.label11.Text = "Mapa programa (pgSQL)";
            // 
            // tbMapaBin
            // 
            this.tbMapaBin.Location = new System.Drawing.Point(133, 224);
            this.tbMapaBin.Name = "tbMapaBin";
            this.tbMapaBin.Size = new System.Drawing.Size(251, 20);
            this.tbMapaBin.TabIndex = 77;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(7, 207);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(102, 13);
            this.label12.TabIndex = 74;
            this.label12.Text = "Mapa baze (pgSQL)";
            // 
            // tbMapaBaza
            // 
            this.tbMapaBaza.Location = new System.Drawing.Point(133, 204);
            this.tbMapaBaza.Name = "tbMapaBaza";
            this.tbMapaBaza.Size = new System.Drawing.Size(251, 20);
            this.tbMapaBaza.TabIndex = 76;
            // 
            // btnPostaviTrenutno
            // 
            this.btnPostaviTrenutno.Location = new System.Drawing.Point(261, 3);
            this.btnPostaviTrenutno.Name = "btnPostaviTrenutno";
            this.btnPostaviTrenutno.Size = new System.Drawing.Size(123, 23);
            this.btnPostaviTrenutno.TabIndex = 72;
            this.btnPostaviTrenutno.Text = "Postavi trenutno";
            this.btnPostaviTrenutno.UseVisualStyleBackColor = true;
            this.btnPostaviTrenutno.Click += new System.EventHandler(this.btnPostaviTrenutno_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(7, 53);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(26, 13);
            this.label9.TabIndex = 61;
            this.label9.Text = "Port";
            // 
            // tbPort
            // 
            this.tbPort.Location = new System.Drawing.Point(109, 50);
            this.tbPort.Name = "tbPort";
            this.tbPort.Size = new System.Drawing.Size(275, 20);
            this.tbPort.TabIndex = 38;
            // 
            // checkBoxUserName
            // 
            this.checkBoxUserName.AutoSize = true;
            this.checkBoxUserName.Location = new System.Drawing.Point(10, 366);
            this.checkBoxUserName.Name = "checkBoxUserName";
            this.checkBoxUserName.Size = new System.Drawing.Size(211, 17);
            this.checkBoxUserName.TabIndex = 57;
            this.checkBoxUserName.Text = "Postavke za svakog korisnika zasebno";
            this.checkBoxUserName.UseVisualStyleBackColor = true;
            // 
            // lblShema
            // 
            this.lblShema.AutoSize = true;
            this.lblShema.Location = new System.Drawing.Point(7, 99);
            this.lblShema.Name = "lblShema";
            this.lblShema.Size = new System.Drawing.Size(106, 13);
            this.lblShema.TabIndex = 48;
            this.lblShema.Text = "Skladište / Obveznik";
            // 
            // tbShema
            // 
            this.tbShema.Location = new System.Drawing.Point(119, 96);
            this.tbShema.Name = "tbShema";
            this.tbShema.Size = new System.Drawing.Size(265, 20);
            this.tbShema.TabIndex = 40;
            // 
            // lblSifra
            // 
            this.lblSifra.AutoSize = true;
            this.lblSifra.Location = new System.Drawing.Point(7, 175);
            this.lblSifra.Name = "lblSifra";
            this.lblSifra.Size = new System.Drawing.Size(28, 13);
            this.lblSifra.TabIndex = 47;
            this.lblSifra.Text = "Šifra";
            // 
            // tbSifra
            // 
            this.tbSifra.Location = new System.Drawing.Point(109, 172);
            this.tbSifra.Name = "tbSifra";
            this.tbSifra.Size = new System.Drawing.Size(275, 20);
            this.tbSifra.TabIndex = 55;
            // 
            // lblKorisnickoIme
            // 
            this.lblKorisnickoIme.AutoSize = true;
            this.lblKorisnickoIme.Location = new System.Drawing.Point(7, 155);
            this.lblKorisnickoIme.Name = "lblKorisnickoIme";
            this.lblKorisnickoIme.Size = new System.Drawing.Size(75, 13);
            this.lblKorisnickoIme.TabIndex = 43;
            this.lblKorisnickoIme.Text = "Korisničko ime";
            // 
            // tbKorisnickoIme
            // 
            this.tbKorisnickoIme.Location = new System.Drawing.Point(109, 152);
            this.tbKorisnickoIme.Name = "tbKorisnickoIme";
            this.tbKorisnickoIme.Size = new System.Drawing.Size(275, 20);
            this.tbKorisnickoIme.TabIndex = 50;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 73);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(79, 13);
            this.label1.TabIndex = 40;
            this.label1.Text = "Baza podataka";
            // 
            // tbPutanjaDoBaze
            // 
            this.tbPutanjaDoBaze.Location = new System.Drawing.Point(109, 70);
            this.tbPutanjaDoBaze.Name = "tbPutanjaDoBaze";
            this.tbPutanjaDoBaze.Size = new System.Drawing.Size(275, 20);
            this.tbPutanjaDoBaze.TabIndex = 39;
            // 
            // lblSQLIme
            // 
            this.lblSQLIme.AutoSize = true;
            this.lblSQLIme.Location = new System.Drawing.Point(7, 33);
            this.lblSQLIme.Name = "lblSQLIme";
            this.lblSQLIme.Size = new System.Drawing.Size(98, 13);
            this.lblSQLIme.TabIndex = 38;
            this.lblSQLIme.Text = "Naziv SQL Servera";
            // 
            // tbSQLIme
            // 
            this.tbSQLIme.Location = new System.Drawing.Point(109, 30);
            this.tbSQLIme.Name = "tbSQLIme";
            this.tbSQLIme.Size = new System.Drawing.Size(275, 20);
            this.tbSQLIme.TabIndex = 37;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(225, 443);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(102, 39);
            this.button1.TabIndex = 50;
            this.button1.Text = "Odustani";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.btnOdustaniOpcije_Click);
            // 
            // btnSpremiOpce
            // 
            this.btnSpremiOpce.Location = new System.Drawing.Point(72, 443);
            this.btnSpremiOpce.Name = "btnSpremiOpce";
            this.btnSpremiOpce.Size = new System.Drawing.Size(102, 39);
            this.btnSpremiOpce.TabIndex = 49;
            this.btnSpremiOpce.Text = "Spremi";
            this.btnSpremiOpce.UseVisualStyleBackColor = true;
            this.btnSpremiOpce.Click += new System.EventHandler(this.btnSpremiOpcije_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider1.ContainerControl = this;
            // 
            // printDialog1
            // 
            this.printDialog1.UseEXDialog = true;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // PostavkeBaze
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(415, 494);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btnSpremiOpce);
            this.Controls.Add(this.tabControlPostavke);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PostavkeBaze";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Postavke";
            this.TopMost = true;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Postavke_KeyDown);
            this.tabControlPostavke.ResumeLayout(false);
            this.mreza.ResumeLayout(false);
            this.mreza.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TabControl tabControlPostavke;
        private System.Windows.Forms.TabPage mreza;
        private System.Windows.Forms.Label lblShema;
        private System.Windows.Forms.TextBox tbShema;
        private System.Windows.Forms.Label lblSifra;
        private System.Windows.Forms.TextBox tbSifra;
        private System.Windows.Forms.Label lblKorisnickoIme;
        private System.Windows.Forms.TextBox tbKorisnickoIme;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbPutanjaDoBaze;
        private System.Windows.Forms.Label lblSQLIme;
        private System.Windows.Forms.TextBox tbSQLIme;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button btnSpremiOpce;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.PrintDialog printDialog1;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.FontDialog fontDialog1;
        private System.Windows.Forms.CheckBox checkBoxUserName;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox tbPort;
        private System.Windows.Forms.Button btnPostaviTrenutno;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox tbMaxLocks;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox tbMapaBin;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox tbMapaBaza;
        private System.Windows.Forms.CheckBox checkBoxPostgresql;
    }
}
