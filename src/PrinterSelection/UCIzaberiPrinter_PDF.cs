/*
 * A small panel of two check boxes that write print choices into Uvijek.printer: one sets
 * PrintDialog, the other PrintajPDF. The boxes exclude each other, and each handler mirrors only
 * its own box into its own flag.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace PrinterSelection
{
    public class UCIzaberiPrinter_PDF : System.Windows.Forms.UserControl
    {
        public UCIzaberiPrinter_PDF()
        {
            InitializeComponent();
        }

        private void checkBoxIzaberiPrinter_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxIzaberiPrinter.Checked)
            {
                // Unchecking the PDF box raises its CheckedChanged only if it was checked, and
                // that handler clears PrintajPDF, so this panel never leaves both flags set.
                checkUPdf.Checked = false;
                Uvijek.printer.PrintDialog = true;
            }
            else
                Uvijek.printer.PrintDialog = false;
        }
        private void checkUPdf_CheckedChanged(object sender, EventArgs e)
        {
            if (checkUPdf.Checked)
            {
                checkBoxIzaberiPrinter.Checked = false;
                Uvijek.printer.PrintajPDF = true;
            }
            else
                Uvijek.printer.PrintajPDF = false;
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
            this.checkBoxIzaberiPrinter = new System.Windows.Forms.CheckBox();
            this.checkUPdf = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // checkBoxIzaberiPrinter
            // 
            this.checkBoxIzaberiPrinter.AutoSize = true;
            this.checkBoxIzaberiPrinter.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBoxIzaberiPrinter.Location = new System.Drawing.Point(3, 20);
            this.checkBoxIzaberiPrinter.Name = "checkBoxIzaberiPrinter";
            this.checkBoxIzaberiPrinter.Size = new System.Drawing.Size(89, 17);
            this.checkBoxIzaberiPrinter.TabIndex = 206;
            this.checkBoxIzaberiPrinter.Text = "Izaberi printer";
            this.checkBoxIzaberiPrinter.UseVisualStyleBackColor = true;
            this.checkBoxIzaberiPrinter.CheckedChanged += new System.EventHandler(this.checkBoxIzaberiPrinter_CheckedChanged);
            // 
            // checkUPdf
            // 
            this.checkUPdf.AutoSize = true;
            this.checkUPdf.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkUPdf.Location = new System.Drawing.Point(3, 3);
            this.checkUPdf.Name = "checkUPdf";
            this.checkUPdf.Size = new System.Drawing.Size(56, 17);
            this.checkUPdf.TabIndex = 205;
            this.checkUPdf.Text = "u PDF";
            this.checkUPdf.UseVisualStyleBackColor = true;
            this.checkUPdf.CheckedChanged += checkUPdf_CheckedChanged;
            // 
            // UCIzaberiPrinter_PDF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;

            this.Controls.Add(this.checkBoxIzaberiPrinter);
            this.Controls.Add(this.checkUPdf);
            this.Name = "UCIzaberiPrinter_PDF";
            this.Size = new System.Drawing.Size(91, 42);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private System.Windows.Forms.CheckBox checkBoxIzaberiPrinter;
        private System.Windows.Forms.CheckBox checkUPdf;
    }
}
