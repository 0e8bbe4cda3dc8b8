/*
 * Builds a control string from sekvence.xml in the eureka folder under the home directory. Element
 * el1 holds attribute el2 with the sequence text, and attribute el2+"karakter" names a prefix. The
 * prefix becomes one or two control characters placed before the text. Any failure shows a message
 * box and returns an empty string.
 */
using System;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Uvijek
{
    public class sekvence
    {

        public static string vrati(string el1, string el2)
        {
            try
            {

                string data = "";

                // An empty el1 returns "" without touching the file; otherwise the XML is reloaded
                // on every call.
                if ( !AppUtilities.Prazno( el1 ) )
                {
                    // ucitaj XML
                    XElement xE = XElement.Load(AppUtilities.dirhome() + "eureka" + AppUtilities.dir() + "sekvence.xml");
                    
                    // posebni karakter
                    string posebniKarakter = xE.Element(el1).Attribute( el2 + "karakter" ).Value;

                    // vrijednost elementa gdje je atribut zadan
                    string sekvenca = xE.Element(el1).Attribute(el2).Value;

                    // For example, prefix "ESC" with sequence "@" yields char 27 followed by "@".
                    // A prefix name with no case here adds nothing.
                    switch ( posebniKarakter )
                    {
                        case "ESC+GS":
                            data = (char)27 + "" + (char)29;
                            break;
                        case "ESC":
                            data = (char)27 + "";
                            break;
                        case "GS":
                            data = (char)29 + "";
                            break;
                        case "28":
                            data = (char)28 + "";
                            break;
                    }

                    if (sekvenca == "t◄")
                        data += "t" + (char)17 + "" ;
                    else
                        data += sekvenca;

                    // ova zadnja sekvenca se ne može proslijediti u XML pa se dodaje na kraju
                    if (sekvenca == "!")
                        data += (char)0 + "";

                }

                return data;
            }
            catch (Exception ex)
            {
                // A missing file, element or attribute all end up here.
                MessageBox.Show(el1 + "\n" + el2 + "\n" + ex.ToString());
                return "";
            }
        }
    }
}
