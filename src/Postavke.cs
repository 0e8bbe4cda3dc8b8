/*
 * Reads connection settings from an XML file in the user's home folder and shared settings from
 * the adresar.maticni table. It also builds Npgsql connection strings and encrypts or decrypts
 * text with AES. Which file is read depends on a flag in the shared postavke.xml, so that file is
 * consulted first. UcitajConnectionString also fills Baze.SERVER and Baze.SIFRA the first time
 * they are empty.
 */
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
        /// <summary>
        /// Derived once per process with PBKDF2 (1000 iterations). The 32 bytes give an AES-256
        /// key.
        /// </summary>
        private static readonly byte[] kljuc = new Rfc2898DeriveBytes("uvijek", Encoding.UTF8.GetBytes("eureka-stanje"), 1000).GetBytes(32);

        private static string mapa()
        {
            return AppUtilities.dirhome() + "eureka" + AppUtilities.dir();
        }

        // postavke.xml, ili postavke<korisnik>.xml kada su postavke za svakog korisnika zasebno
        public static string imeOpcePostavke()
        {
            // A per-user file is used only when the shared file turns the option on.
            if (vratiPostavkuUserName())
                return mapa() + "postavke" + Environment.UserName + ".xml";
            return mapa() + "postavke.xml";
        }

        public static bool vratiPostavkuUserName()
        {
            // The flag is always read from the shared file. A missing file, section or value reads
            // as empty, which means false.
            return procitaj(ucitajSekciju(mapa() + "postavke.xml", "ConnectionString"), "username").ToLower() == "true";
        }

        // vrati sekciju root/naziv iz xml datoteke, null ako je nema
        private static XElement ucitajSekciju(string datoteka, string naziv)
        {
            try
            {
                // Returns null for a missing file. A parse or read failure is logged and also
                // gives null, so callers see only empty values.
                return File.Exists(datoteka) ? XElement.Load(datoteka).Element(naziv) : null;
            }
            catch (Exception e)
            {
                Greska.spremigresku("Postavke: " + datoteka, false, e.ToString());
                return null;
            }
        }

        private static string procitaj(XElement sekcija, string naziv)
        {
            // Any missing level, whether the section or the element, yields an empty string rather
            // than null.
            return sekcija?.Element(naziv)?.Value ?? "";
        }

        public static string vratiPostavku(string sekcija, string naziv, string shema = "")
        {
            // Only the ConnectionString section is read from the file. Every other lookup queries
            // the database, with a case-insensitive name and a null schema treated as empty. The
            // lowest maticniid wins. A failure or a missing row returns an empty string.
            if (sekcija == "ConnectionString")
                return procitaj(ucitajSekciju(imeOpcePostavke(), sekcija), naziv);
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
            return procitaj(ucitajSekciju(imeOpcePostavke(), "Opci"), naziv);
        }

        public static string UcitajConnectionString(string baza = null, string server = null, string imeBaze = null)
        {
            XElement postavke = ucitajSekciju(imeOpcePostavke(), "ConnectionString");
            // These globals are filled only while empty, so the first call fixes them for later
            // callers.
            if (Baze.SERVER == "")
                Baze.SERVER = procitaj(postavke, "server");
            if (Baze.SIFRA == "")
                Baze.SIFRA = procitaj(postavke, "password");
            if (server.Prazno())
                server = procitaj(postavke, "server");
            // The database is chosen in this order: imeBaze, then baza, then the selected
            // Baze.IMEBAZE, then "postgres". For example, with all three empty the string ends in
            // Database=postgres.
            if (imeBaze.Prazno())
                imeBaze = !baza.Prazno() ? baza : !Baze.IMEBAZE.Prazno() ? Baze.IMEBAZE : "postgres";
            return "Server=" + server + ";Port=" + procitaj(postavke, "port") + ";User Id=" + procitaj(postavke, "userid") +
                ";Password=" + procitaj(postavke, "password") + ";Database=" + imeBaze + ";";
        }

        public static string sifriraj(string tekst)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = kljuc;
                byte[] podaci = Encoding.UTF8.GetBytes(tekst);
                // The result is Base64 of the random 16-byte IV followed by the ciphertext.
                // desifriraj relies on this layout.
                return Convert.ToBase64String(aes.IV.Concat(aes.CreateEncryptor().TransformFinalBlock(podaci, 0, podaci.Length)).ToArray());
            }
        }

        public static string desifriraj(string tekst)
        {
            byte[] podaci = Convert.FromBase64String(tekst);
            using (Aes aes = Aes.Create())
            {
                aes.Key = kljuc;
                // The first 16 bytes are the IV and the rest is ciphertext. A wrong key or altered
                // text throws from TransformFinalBlock, which is not caught here.
                aes.IV = podaci.Take(16).ToArray();
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(podaci, 16, podaci.Length - 16));
            }
        }
    }
}
