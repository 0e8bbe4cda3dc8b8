using System;
using System.Data;
using Npgsql;
using Uvijek;
using Xunit;

namespace uvj.Tests
{
    public class BazaTests
    {
        [Fact]
        public void VezaIzPostavkiIdeNaIzabranuBazu()
        {
            string baza = Pomoc.NovaBaza("uvj_veza");
            Assert.Equal("postgres", Baze.VratiTablicu("SELECT current_database()").Rows[0][0]);
            Baze.IMEBAZE = baza;
            Assert.Equal(baza, Baze.VratiTablicu("SELECT current_database()").Rows[0][0]);
            Baze.IMEBAZE = null;
        }
    }
}
