using InsERT.Moria.API;
using InsERT.Mox.Product;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NexoImporterFakturXML
{
    /// <summary>
    /// The ERP's data behind the list and the item details. Every figure is read through the filters
    /// in UstawieniaFiltrowania.
    /// </summary>
    public static class NexoHelperCore
    {
        public static Sfera Sfera { get; private set; }

        public static void Polacz(string serwer, string baza, string operatorNazwa, string haslo)
        {
            Sfera = Sfera.Polacz(serwer, baza, operatorNazwa, haslo, Produkt.Subiekt);
        }

        public static string NIP()
        {
            return Sfera.NIP;
        }

        public static Dictionary<int, string> Magazyny()
        {
            return ZWszystkimi(Sfera.Magazyny);
        }

        public static Dictionary<int, string> GrupyAsortymentu()
        {
            return ZWszystkimi(Sfera.GrupyAsortymentu);
        }

        /// <summary>
        /// Puts the -1 entry, which takes all, before the others.
        /// </summary>
        private static Dictionary<int, string> ZWszystkimi(Dictionary<int, string> pozycje)
        {
            var lista = new Dictionary<int, string> { { -1, "(wszystkie)" } };
            foreach (var pozycja in pozycje) { lista.Add(pozycja.Key, pozycja.Value); }
            return lista;
        }

        public static List<GridRow> PobierzTowary()
        {
            int idGrupTw = UstawieniaFiltrowania.IdGrupTw;
            int? niesprzedaneOdDni = UstawieniaFiltrowania.NiesprzedaneOdDni;
            DateTime koniec = KoniecOkresu();
            // One pass over the movements, grouped by item, instead of one per item.
            var ruchy = RuchyWMagazynie().ToLookup(x => x.TwId);

            return Sfera.Asortymenty
                .Where(x => idGrupTw == -1 || x.GrupaId == idGrupTw)
                .Select(x => new GridRow
                {
                    TwId = x.Id,
                    TwSymbol = x.Symbol,
                    TwNazwa = x.Nazwa,
                    TwGrupa = Sfera.GrupyAsortymentu.TryGetValue(x.GrupaId, out string grupa) ? grupa : "",
                    TwJm = x.Jm,
                    TwDostawcaPodstawowy = x.DostawcaPodstawowy,
                    Rodzaj = x.Rodzaj,
                    Stan = ruchy[x.Id].Sum(r => r.Ilosc),
                    Sprzedano = Wydano(ruchy[x.Id], UstawieniaFiltrowania.DataOd, koniec),
                    OstatniaSprzedaz = ruchy[x.Id].Where(r => r.Ilosc < 0).Select(r => (DateTime?)r.Data).Max()
                })
                // Never issued, or last issued at least N whole days ago.
                .Where(x => niesprzedaneOdDni == null || x.DniOdOstatniejSprzedazy == null || x.DniOdOstatniejSprzedazy >= niesprzedaneOdDni)
                .ToList();
        }

        public static List<WartoscWgOkresuObj> SprzedazWgOkresow(GridRow daneTw)
        {
            return WgMiesiecy((od, przed) => Wydano(Ruchy(daneTw.TwId), od, przed));
        }

        /// <summary>
        /// The stock at the end of each month, the last at the end of the period.
        /// </summary>
        public static List<WartoscWgOkresuObj> ZapasyWgOkresow(GridRow daneTw)
        {
            return WgMiesiecy((od, przed) => Ruchy(daneTw.TwId).Where(x => x.Data < przed).Sum(x => x.Ilosc));
        }

        public static decimal WartoscMagazynowa(int twId)
        {
            return Ruchy(twId).Sum(x => x.Wartosc);
        }

        /// <summary>
        /// One entry per calendar month from DataOd's month to DataDo's, each given the part of the
        /// period that falls in it: from its start (DataOd in the first month) to before its end.
        /// </summary>
        private static List<WartoscWgOkresuObj> WgMiesiecy(Func<DateTime, DateTime, decimal> wartosc)
        {
            var lista = new List<WartoscWgOkresuObj>();
            DateTime koniec = KoniecOkresu();

            DateTime od = UstawieniaFiltrowania.DataOd;

            while (od < koniec)
            {
                DateTime przed = new DateTime(od.Year, od.Month, 1).AddMonths(1);
                lista.Add(new WartoscWgOkresuObj { Rok = od.Year, Miesiac = od.Month, Wartosc = wartosc(od, przed < koniec ? przed : koniec) });
                od = przed;
            }
            return lista;
        }

        /// <summary>
        /// The whole DataDo day belongs to the period, so it ends at the next midnight.
        /// </summary>
        private static DateTime KoniecOkresu()
        {
            return UstawieniaFiltrowania.DataDo.Date.AddDays(1);
        }

        /// <summary>
        /// The movements in the chosen warehouse, or in all of them for -1.
        /// </summary>
        private static IEnumerable<RuchMagazynowy> RuchyWMagazynie()
        {
            int idMag = UstawieniaFiltrowania.IdMag;
            return Sfera.Ruchy.Where(x => idMag == -1 || x.MagId == idMag);
        }

        private static IEnumerable<RuchMagazynowy> Ruchy(int twId)
        {
            return RuchyWMagazynie().Where(x => x.TwId == twId);
        }

        /// <summary>
        /// The issued quantity in these movements, from od to before przed.
        /// </summary>
        private static decimal Wydano(IEnumerable<RuchMagazynowy> ruchy, DateTime od, DateTime przed)
        {
            return ruchy.Where(x => x.Ilosc < 0 && x.Data >= od && x.Data < przed).Sum(x => -x.Ilosc);
        }
    }
}
