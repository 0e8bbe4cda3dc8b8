/*
 * Fills myComboBox controls from three sources: enum values, an embedded currency XML resource, or
 * a caller's DataTable. Each filler binds DisplayMember "naziv" and ValueMember "oznaka".
 * comboTablica supplies the empty two-column table used by the first two fillers.
 */
using Npgsql;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Uvijek
{
    public class combo
    {
        public static myComboBox puniComboEnum(Enum podaci, myComboBox cb)
        {
            cb.DisplayMember = "naziv";
            cb.ValueMember = "oznaka";

            var tblUnosMalo = comboTablica();

            foreach (var val in Enum.GetValues(podaci.GetType()))
            {
                // The name comes from EnumExtensions.ToName, or the member name when that is
                // empty. The value is cast to int and stored in the string column, so a member
                // with value 3 gets oznaka "3".
                string naziv = EnumExtensions.ToName(val as Enum);
                if (naziv == "") naziv = val.ToString();
                tblUnosMalo.Rows.Add(naziv , (int)val);
            }
            cb.DataSource = tblUnosMalo;
            return cb;
        }

        public static myComboBox puniComboXmlValuta(myComboBox cb)
        {
            cb.DisplayMember = "naziv";
            cb.ValueMember = "oznaka";

            var tblUnosMalo = comboTablica();

            XElement valute = XElement.Parse(PrinterSelection.Resource1.CurrencyCodes);
            // Entries without Ccy and codes starting with X are skipped. EUR is kept only for the
            // entry whose country starts with "EUROPEAN UNION", so it appears once. Display reads
            // "code - country".
            foreach(XElement valuta in valute.Element("CcyTbl").Elements("CcyNtry")) 
            {
                if(valuta.Elements("Ccy").Any())
                {
                    if(valuta.Element("Ccy").Value.StartsWith("X")) 
                    {
                        continue;
                    }
                    // The single & evaluates both sides, so every entry that has Ccy must also
                    // have CtryNm.
                    if (valuta.Element("Ccy").Value == "EUR" & !valuta.Element("CtryNm").Value.StartsWith("EUROPEAN UNION"))
                    {
                        continue;
                    }
                    tblUnosMalo.Rows.Add(valuta.Element("Ccy").Value + " - " + valuta.Element("CtryNm").Value, valuta.Element("Ccy").Value);
                }
            }          
            cb.DataSource = tblUnosMalo;
            return cb;
        }

        public static myComboBox puniComboTablica(System.Data.DataTable tt, myComboBox cb, bool oznakaIOpis=true)
        {
            cb.DisplayMember = "naziv";
            cb.ValueMember = "oznaka";

            // The caller's table is changed in place: its first two columns are renamed, so it
            // needs at least two, and column 1 must accept strings.
            tt.Columns[0].ColumnName = "oznaka";
            tt.Columns[1].ColumnName = "naziv";
            foreach (DataRow item in tt.Rows)
            {
      
                // With oznakaIOpis true, "01" and "Name" become "01 Name"; with false, the result
                // is " Name" with a leading space.
                item.SetField<string>(1 , (oznakaIOpis?item["oznaka"]:"") + " " + item["naziv"]);

            }
            cb.DataSource = tt;
            return cb;
        }

        public static System.Data.DataTable comboTablica()
        {
            System.Data.DataTable tablica = new System.Data.DataTable();

            // Column order matters, because the fillers call Rows.Add with the display text first
            // and the value second.
            tablica.Columns.Add("naziv", typeof(String));
            tablica.Columns.Add("oznaka", typeof(String));

            return tablica;
        }

    }
}
