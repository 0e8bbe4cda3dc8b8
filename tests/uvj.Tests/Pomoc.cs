using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Uvijek;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace uvj.Tests
{
    // Settings saved through PostavkeBaze, databases of the tests' own, and a hand for dialogs.
    public static class Pomoc
    {
        public static void Postavke(bool poKorisniku = false)
        {
            Directory.CreateDirectory(AppUtilities.dirhome() + "eureka");
            PostavkeBaze.spremiPostavkeXml("127.0.0.1", "5432", "postgres", "changeme", "trgovina", "", "", "", "", "", poKorisniku, true, "", "");
            Baze.IMEBAZE = null;
            Baze.IMESHEME = null;
            Baze.postavkeLokalno = false;
        }

        public static string NovaBaza(string ime)
        {
            Postavke();
            string postgres = Uvijek.Postavke.UcitajConnectionString(null, null, "postgres");
            Assert.True(Baze.npgsql("DROP DATABASE IF EXISTS " + ime + " WITH (FORCE)", postgres));
            Assert.True(Baze.npgsql("CREATE DATABASE " + ime, postgres));
            return ime;
        }

        public static string Veza(string baza) => Uvijek.Postavke.UcitajConnectionString(baza);

        // Runs radnja on the first visible form of type T once its modal loop is running.
        public static void UDijalogu<T>(Action<T> radnja) where T : Form
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                T forma = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (forma == null) return;
                timer.Stop();
                timer.Dispose();
                radnja(forma);
            };
            timer.Start();
        }

        public static C Kontrola<C>(Control forma, string ime) where C : Control => (C)forma.Controls.Find(ime, true)[0];
    }
}
