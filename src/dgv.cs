/*
 * Static helpers set a dgvEnter grid's column width, alignment and display format, or turn off
 * sorting, and return the same grid so calls can be chained. dgvEnter changes what Return does:
 * the dialog-key path swallows it so the current cell stays put, and the grid-key path raises
 * DoubleClick instead, so a DoubleClick handler also runs from the keyboard.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Uvijek
{
    public class dgv
    {
        /// <summary>
        /// Unknown column names are skipped silently. smjer "D" gives right alignment, "C" gives
        /// centre, and any other value, null included, gives left. For example, ("Iznos", 80, "D",
        /// "N2") gives an 80-pixel, right-aligned column showing two decimals.
        /// </summary>
        public static dgvEnter postaviKolone(dgvEnter dgv, string kolona, int sirina, string smjer, string format)
        {

            if (dgv.Columns.Contains(kolona) == true)
            {

                dgv.Columns[kolona].Width = sirina;

                DataGridViewContentAlignment align = DataGridViewContentAlignment.MiddleLeft;
                switch (smjer)
                {
                    case "D":
                        align = DataGridViewContentAlignment.MiddleRight;
                        break;
                    case "C":
                        align = DataGridViewContentAlignment.MiddleCenter;
                        break;
                }

                dgv.Columns[kolona].HeaderCell.Style.Alignment = align;
                dgv.Columns[kolona].DefaultCellStyle.Alignment = align;

                dgv.Columns[kolona].DefaultCellStyle.Format = format;
            }
            return dgv;
        }

        /// <summary>
        /// Only columns present at call time are changed.
        /// </summary>
        public static dgvEnter makniSort(dgvEnter dgv)
        {

            for (int i = 0; i < dgv.Columns.Count; i++)
            {

                dgv.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;

            }

            return dgv;
        }

        public static dgvEnter desno(dgvEnter dgv, string[] desno)
        {

            foreach (string d in desno)
            {
                
                // Each name must be an existing column, since no Contains check is made here.
                dgv.Columns[d].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                dgv.Columns[d].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            }

            return dgv;
        }
    }


    public class dgvEnter : DataGridView
    {
        protected override bool ProcessDialogKey(Keys keyData)
        {

            // Masking drops the modifier bits, so Shift+Return and Ctrl+Return are caught as well.
            Keys key = keyData & Keys.KeyCode;

            if (key == Keys.Return) 
            {
                // Signal the event is handled so it doesn't get passed to the normal control processing which would
                // cause the selection to be moved

                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {

                // Returning true after this stops the base grid from moving to the next row.
                this.OnDoubleClick(new EventArgs());

                return true;
            }

            return base.ProcessDataGridViewKey(e);
        }
    }
}
