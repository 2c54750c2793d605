/*
 * Checks NexoHelperCore's stock, sales and monthly figures against a small fixed set of movements
 * for three items in two warehouses and two groups. Each test starts from the constructor, which
 * connects, adds the data and resets the shared filters, then changes UstawieniaFiltrowania and
 * reads the results. Movements for F1 use fixed dates around the period bounds; K1's are relative
 * to the start of the run so the day-count filters keep working. GridRow's derived values and the
 * licence refusal are checked on their own.
 */
using InsERT.Moria.API;
using NexoImporterFakturXML;
using System;
using System.Linq;
using Xunit;

// The tests share the static UstawieniaFiltrowania.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NexoImporterFakturXML.Tests
{
    public class NexoHelperCoreTests
    {
        /// <summary>
        /// Read once, so K1's movements and the later day counts refer to the same moment; by test
        /// time slightly more than 3 days have passed.
        /// </summary>
        private static readonly DateTime Dzis = DateTime.Now;

        /// <summary>
        /// Connects as StartWindow does and fills the empty database. The period runs from
        /// 2024-12-21 to the whole day 2025-03-31.
        /// </summary>
        public NexoHelperCoreTests()
        {
            // xUnit builds a new instance for every Fact, so this setup runs before each test.
            NexoHelperCore.Polacz("serwer", "baza", "operator", "haslo");
            Sfera sfera = NexoHelperCore.Sfera;
            sfera.Magazyny.Add(1, "MAG");
            sfera.Magazyny.Add(2, "SKLEP");
            sfera.GrupyAsortymentu.Add(10, "Farby");
            sfera.GrupyAsortymentu.Add(20, "Kleje");
            sfera.Asortymenty.Add(new Asortyment { Id = 1, Symbol = "F1", Nazwa = "Farba", GrupaId = 10 });
            sfera.Asortymenty.Add(new Asortyment { Id = 2, Symbol = "F2", Nazwa = "Farba nowa", GrupaId = 10 });
            sfera.Asortymenty.Add(new Asortyment { Id = 3, Symbol = "K1", Nazwa = "Klej", GrupaId = 20 });
            // F1 ends at 88 units and a value of 880; only its 30-unit, 300-value receipt is in
            // warehouse 2.
            Ruch(1, 1, new DateTime(2024, 12, 1), 100, 1000);
            Ruch(1, 1, new DateTime(2024, 12, 20), -10, -100);
            Ruch(1, 1, new DateTime(2025, 1, 10), -20, -200);
            Ruch(1, 2, new DateTime(2025, 2, 1), 30, 300);
            Ruch(1, 1, new DateTime(2025, 3, 31, 18, 0, 0), -5, -50);
            Ruch(1, 1, new DateTime(2025, 4, 1), -7, -70);
            Ruch(3, 1, Dzis.AddDays(-10), 8, 80);
            Ruch(3, 1, Dzis.AddDays(-3), -1, -10);

            // -1 applies no warehouse or group filter, as the 88-unit stock below shows; resetting
            // here undoes changes a previous test made to the shared filters.
            UstawieniaFiltrowania.IdMag = -1;
            UstawieniaFiltrowania.IdGrupTw = -1;
            UstawieniaFiltrowania.DataOd = new DateTime(2024, 12, 21);
            UstawieniaFiltrowania.DataDo = new DateTime(2025, 3, 31);
            UstawieniaFiltrowania.NiesprzedaneOdDni = null;
        }

        private static void Ruch(int twId, int magId, DateTime data, decimal ilosc, decimal wartosc)
        {
            NexoHelperCore.Sfera.Ruchy.Add(new RuchMagazynowy { TwId = twId, MagId = magId, Data = data, Ilosc = ilosc, Wartosc = wartosc });
        }

        [Fact]
        public void PobierzTowary_LiczyStanSprzedazIOstatniaSprzedaz()
        {
            var lista = NexoHelperCore.PobierzTowary();

            Assert.Equal(new[] { "F1", "F2", "K1" }, lista.Select(x => x.TwSymbol));
            GridRow f1 = lista[0];
            Assert.Equal("Farby", f1.TwGrupa);
            // Stock counts every movement; sales only the period's issues, the last day included.
            Assert.Equal(88, f1.Stan);
            // 25 = 20 on 2025-01-10 + 5 on 2025-03-31 at 18:00; the issues on 2024-12-20 and
            // 2025-04-01 fall outside the period.
            Assert.Equal(25, f1.Sprzedano);
            // The last sale ignores the period: 2025-04-01 is after DataDo.
            Assert.Equal(new DateTime(2025, 4, 1), f1.OstatniaSprzedaz);
            Assert.Null(lista[1].OstatniaSprzedaz);
            Assert.Equal(0, lista[1].Stan);
        }

        [Fact]
        public void PobierzTowary_Filtry()
        {
            UstawieniaFiltrowania.IdMag = 2;
            GridRow f1 = NexoHelperCore.PobierzTowary()[0];
            // In warehouse 2 only the 30-unit receipt counts, and it has no issues.
            Assert.Equal(30, f1.Stan);
            Assert.Equal(0, f1.Sprzedano);
            Assert.Null(f1.OstatniaSprzedaz);

            UstawieniaFiltrowania.IdMag = -1;
            UstawieniaFiltrowania.IdGrupTw = 20;
            Assert.Equal(new[] { "K1" }, NexoHelperCore.PobierzTowary().Select(x => x.TwSymbol));

            // K1 was issued 3 days ago, F2 never.
            UstawieniaFiltrowania.IdGrupTw = -1;
            UstawieniaFiltrowania.NiesprzedaneOdDni = 4;
            // With 4, K1 (last issued 3 days ago) drops out; F1 (last issued 2025-04-01) and F2
            // (never issued) remain.
            Assert.Equal(new[] { "F1", "F2" }, NexoHelperCore.PobierzTowary().Select(x => x.TwSymbol));
            UstawieniaFiltrowania.NiesprzedaneOdDni = 3;
            // With 3, K1 stays too, so an item last issued exactly that many whole days ago counts
            // as unsold.
            Assert.Equal(3, NexoHelperCore.PobierzTowary().Count);
        }

        [Fact]
        public void WgOkresow_MiesiacePoKoleiZeStanemNaKoniec()
        {
            GridRow f1 = NexoHelperCore.PobierzTowary()[0];

            var sprzedaz = NexoHelperCore.SprzedazWgOkresow(f1);
            var zapasy = NexoHelperCore.ZapasyWgOkresow(f1);

            Assert.Equal(new[] { "2024-12", "2025-1", "2025-2", "2025-3" }, sprzedaz.Select(x => x.Rok + "-" + x.Miesiac));
            Assert.Equal(sprzedaz.Select(x => x.Rok + "-" + x.Miesiac), zapasy.Select(x => x.Rok + "-" + x.Miesiac));
            // December's issue falls before DataOd; February has none.
            Assert.Equal(new decimal[] { 0, 20, 0, 5 }, sprzedaz.Select(x => x.Wartosc));
            // End-of-month stock counts every movement up to that month's end: 100-10=90,
            // 90-20=70, 70+30=100, 100-5=95, so the receipt made before DataOd is included.
            Assert.Equal(new decimal[] { 90, 70, 100, 95 }, zapasy.Select(x => x.Wartosc));
        }

        [Fact]
        public void WartoscMagazynowa_SumujeWartosciWMagazynie()
        {
            // 1000-100-200+300-50-70 = 880; limiting to warehouse 1 removes the 300 and leaves
            // 580.
            Assert.Equal(880, NexoHelperCore.WartoscMagazynowa(1));
            UstawieniaFiltrowania.IdMag = 1;
            Assert.Equal(580, NexoHelperCore.WartoscMagazynowa(1));
        }

        [Fact]
        public void GridRow_WspolczynnikIDniOdSprzedazy()
        {
            Assert.Equal(3, new GridRow { Stan = 30, Sprzedano = 10 }.Wspolczynnik);
            // Stock with no sales gives 999; no stock and no sales gives 0.
            Assert.Equal(999, new GridRow { Stan = 5, Sprzedano = 0 }.Wspolczynnik);
            Assert.Equal(0, new GridRow { Stan = 0, Sprzedano = 0 }.Wspolczynnik);

            // 3.5 days gives 3, so partial days are dropped; DateTime.MinValue counts as never
            // sold.
            Assert.Equal(3, new GridRow { OstatniaSprzedaz = DateTime.Now.AddDays(-3.5) }.DniOdOstatniejSprzedazy);
            Assert.Null(new GridRow { OstatniaSprzedaz = DateTime.MinValue }.DniOdOstatniejSprzedazy);
        }

        [Fact]
        public void CzyWaznaLicencja_Odmawia()
        {
            UstawieniaGlobalne.PodanyKlucz = "KLUCZ";
            Assert.False(UstawieniaGlobalne.CzyWaznaLicencja(NexoHelperCore.NIP()));
        }
    }
}
