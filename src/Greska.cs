/*
 * Error-reporting helpers for Windows Forms code: one appends a timestamped entry to a text log
 * and can then show the message, one just shows a message box, and one flags an empty field on an
 * ErrorProvider and focuses that field.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace Uvijek
{
    public class Greska : System.Windows.Forms.UserControl
    {

        public static void spremigresku(string poruka, bool prikaziPoruku = true,string eeGreska="",string opis="")
        {
            if (!Directory.Exists("\\eureka"))
                Directory.CreateDirectory("\\eureka");
            using (System.IO.StreamWriter file = System.IO.File.AppendText(AppUtilities.dirhome() + "eureka" + AppUtilities.dir() + "greske.txt"))
            {
                // Each entry is the date, long time and executable name, then only the non-blank
                // sections, then a 100-character separator line.
                file.WriteLine("{0} ....  {1}   ({2})", DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString(), Path.GetFileName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName));
                if (poruka.Trim() != "")
                    file.WriteLine("\n  Poruka:     {0}", poruka);
                if (opis.Trim()!="")
                    file.WriteLine("\n  Opis  :     {0}", opis);
                if (eeGreska.Trim()!="")
                    file.WriteLine("\n  Greška ------>     {0}", eeGreska);
                file.WriteLine("".PadRight(100, '▬'));
                file.Flush();

            }
            // The box is shown only after the log file is closed, so the entry is already written
            // while the dialog waits.
            if (prikaziPoruku)
                MessageBox.Show(poruka);
        }

        public static void ShowMessage(String poruka)
        {
            MessageBox.Show(poruka);
        }

        /// <summary>
        /// Returns true only for an exactly empty string, so whitespace counts as filled; on false
        /// the method leaves any error already set on the control untouched.
        /// </summary>
        public static bool provjeri(string tekst1, string poruka, System.Windows.Forms.Control kontrola, ErrorProvider err)
        {
            if (tekst1 == System.String.Empty)
            {
                err.SetError(kontrola, poruka);
                kontrola.Focus();
                return true;
            }
            else
                return false;
        }
    }
}
