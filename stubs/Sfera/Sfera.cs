// Stand-in for the ERP's SDK (Sfera), a host program that is nobody's package: a plain in-memory
// database that draws nothing from a server. Connecting lets any operator in and gives an empty
// database; tests fill its lists.
using System;
using System.Collections.Generic;

namespace InsERT.Mox.Product
{
    public enum Produkt { Subiekt }
}

namespace InsERT.Moria.API
{
    using InsERT.Mox.Product;

    public class Asortyment
    {
        public int Id { get; set; }
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public int GrupaId { get; set; }
        public string Jm { get; set; }
        public string DostawcaPodstawowy { get; set; }
        public string Rodzaj { get; set; }
    }

    /// <summary>
    /// One stock movement of an item in a warehouse: Ilosc + in, - out (an issue); Wartosc +/-.
    /// </summary>
    public class RuchMagazynowy
    {
        public int TwId { get; set; }
        public int MagId { get; set; }
        public DateTime Data { get; set; }
        public decimal Ilosc { get; set; }
        public decimal Wartosc { get; set; }
    }

    public class Sfera
    {
        public string NIP { get; set; } = "";
        public Dictionary<int, string> Magazyny { get; } = new Dictionary<int, string>();
        public Dictionary<int, string> GrupyAsortymentu { get; } = new Dictionary<int, string>();
        public List<Asortyment> Asortymenty { get; } = new List<Asortyment>();
        public List<RuchMagazynowy> Ruchy { get; } = new List<RuchMagazynowy>();

        public static Sfera Polacz(string serwer, string baza, string operatorNazwa, string haslo, Produkt produkt)
        {
            return new Sfera();
        }
    }
}
