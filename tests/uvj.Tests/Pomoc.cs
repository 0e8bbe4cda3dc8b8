/*
 * Helpers shared by the test classes: Postavke writes a fresh settings file and clears the static
 * database choice, NovaBaza builds on it to recreate a named database over the postgres
 * connection, and UDijalogu and UPoruci drive modal dialogs from a WinForms timer. Parallel runs
 * are turned off because the settings file and the Baze fields are shared by every test.
 */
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
            File.Delete(AppUtilities.dirhome() + "eureka" + AppUtilities.dir() + "postavke.xml");
            PostavkeBaze.spremiPostavkeXml("127.0.0.1", "5432", "postgres", "changeme", "trgovina", "", "", "", "", "", poKorisniku, true, "", "");
            // Clearing these keeps a database or schema chosen by an earlier test from leaking
            // into the next one.
            Baze.IMEBAZE = null;
            Baze.IMESHEME = null;
            Baze.postavkeLokalno = false;
        }

        public static string NovaBaza(string ime)
        {
            Postavke();
            string postgres = Uvijek.Postavke.UcitajConnectionString(null, null, "postgres");
            // Runs against the postgres database, since a database cannot be dropped while
            // connected to it; WITH (FORCE) ends other sessions that would block the drop.
            Assert.True(Baze.npgsql("DROP DATABASE IF EXISTS " + ime + " WITH (FORCE)", postgres));
            Assert.True(Baze.npgsql("CREATE DATABASE " + ime, postgres));
            return ime;
        }

        public static string Veza(string baza) => Uvijek.Postavke.UcitajConnectionString(baza);

        // Runs radnja on the newest visible form of type T once its modal loop is running.
        public static void UDijalogu<T>(Action<T> radnja, Func<T, bool> uvjet = null) where T : Form
        {
            // A timer is used because ShowDialog blocks the caller; its ticks still run inside the
            // modal loop, every 100 ms until a matching visible form appears.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                T forma = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible && (uvjet == null || uvjet(f)));
                if (forma == null) return;
                timer.Stop();
                timer.Dispose();
                // BeginInvoke posts the action to the form's message queue instead of running it
                // inside the tick handler.
                forma.BeginInvoke(new Action(() => radnja(forma)));
            };
            timer.Start();
        }

        // Answers the next message box with its first button, then runs radnja.
        public static void UPoruci(Action radnja) => UDijalogu<Form>(f =>
        {
            f.Controls.OfType<Button>().First().PerformClick();
            radnja();
        }, f => f.GetType().Name == "MessageBoxForm");

        /// <summary>
        /// Searches child controls by name at any depth and throws if none is found.
        /// </summary>
        public static C Kontrola<C>(Control forma, string ime) where C : Control => (C)forma.Controls.Find(ime, true)[0];
    }
}
