using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Npgsql;

namespace Uvijek
{
    /// <summary>
    /// Settings: the connection settings from the settings file that PostavkeBaze writes, the
    /// company's shared settings from adresar.maticni, and the encoding of stored passwords.
    /// </summary>
    public class Postavke
    {
        private static readonly byte[] kljuc = new Rfc2898DeriveBytes("uvijek", Encoding.UTF8.GetBytes("eureka-stanje"), 1000).GetBytes(32);

        private static string mapa()
        {
            return AppUtilities.dirhome() + "eureka" + AppUtilities.dir();
        }

        // postavke.xml, ili postavke<korisnik>.xml kada su postavke za svakog korisnika zasebno
        public static string imeOpcePostavke()
        {
            if (vratiPostavkuUserName())
                return mapa() + "postavke" + Environment.UserName + ".xml";
            return mapa() + "postavke.xml";
        }

        public static bool vratiPostavkuUserName()
        {
            return procitaj(mapa() + "postavke.xml", "ConnectionString", "username").ToLower() == "true";
        }

        // vrati element root/sekcija/naziv iz xml datoteke, "" ako ga nema
        private static string procitaj(string datoteka, string sekcija, string naziv)
        {
            try
            {
                if (!File.Exists(datoteka))
                    return "";
                XElement element = XElement.Load(datoteka).Element(sekcija)?.Element(naziv);
                return element == null ? "" : element.Value;
            }
            catch (Exception e)
            {
                Greska.spremigresku("Postavke: " + datoteka, false, e.ToString());
                return "";
            }
        }

        public static string vratiPostavku(string sekcija, string naziv, string shema = "")
        {
            if (sekcija == "ConnectionString")
                return procitaj(imeOpcePostavke(), sekcija, naziv);
            try
            {
                using (NpgsqlConnection con = new NpgsqlConnection(UcitajConnectionString()))
                {
                    con.Open();
                    NpgsqlCommand cmd = new NpgsqlCommand("SELECT postavka FROM adresar.maticni WHERE lower(nazivpostavke)=lower(@naziv) AND coalesce(shema,'')=@shema ORDER BY maticniid LIMIT 1", con);
                    cmd.Parameters.AddWithValue("@naziv", naziv);
                    cmd.Parameters.AddWithValue("@shema", shema ?? "");
                    return cmd.ExecuteScalar()?.ToString() ?? "";
                }
            }
            catch (Exception e)
            {
                Greska.spremigresku("Postavke: " + sekcija + "/" + naziv, false, e.Message);
                return "";
            }
        }

        public static string vratiPostavkuLokalno(string naziv)
        {
            return procitaj(imeOpcePostavke(), "Opci", naziv);
        }

        public static string UcitajConnectionString(string baza = null, string server = null, string imeBaze = null)
        {
            if (Baze.SERVER == "")
                Baze.SERVER = vratiPostavku("ConnectionString", "server");
            if (Baze.SIFRA == "")
                Baze.SIFRA = vratiPostavku("ConnectionString", "password");
            if (AppUtilities.Prazno(server))
                server = vratiPostavku("ConnectionString", "server");
            if (AppUtilities.Prazno(imeBaze))
                imeBaze = !AppUtilities.Prazno(baza) ? baza : !AppUtilities.Prazno(Baze.IMEBAZE) ? Baze.IMEBAZE : "postgres";
            return "Server=" + server + ";Port=" + vratiPostavku("ConnectionString", "port") + ";User Id=" + vratiPostavku("ConnectionString", "userid") +
                ";Password=" + vratiPostavku("ConnectionString", "password") + ";Database=" + imeBaze + ";";
        }

        public static string sifriraj(string tekst)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = kljuc;
                byte[] podaci = Encoding.UTF8.GetBytes(tekst);
                return Convert.ToBase64String(aes.IV.Concat(aes.CreateEncryptor().TransformFinalBlock(podaci, 0, podaci.Length)).ToArray());
            }
        }

        public static string desifriraj(string tekst)
        {
            byte[] podaci = Convert.FromBase64String(tekst);
            using (Aes aes = Aes.Create())
            {
                aes.Key = kljuc;
                aes.IV = podaci.Take(16).ToArray();
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(podaci, 16, podaci.Length - 16));
            }
        }
    }
}
