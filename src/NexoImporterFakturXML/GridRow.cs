/*
 * Holds one product row for a grid: identifying and descriptive fields set from outside, plus two
 * read-only values computed on each read from Stan, Sprzedano and OstatniaSprzedaz.
 */
using System;

namespace NexoImporterFakturXML
{
    public class GridRow
    {
        public int TwId { get; set; }
        public string TwSymbol { get; set; }
        public string TwNazwa { get; set; }
        public string TwGrupa { get; set; }
        public decimal Sprzedano { get; set; }
        public string TwJm { get; set; }
        public string TwDostawcaPodstawowy { get; set; }
        public decimal Stan { get; set; }

        /// <summary>
        /// Stock-to-sales ratio: with Stan 30 and Sprzedano 10 it returns 3; zero sales and zero
        /// stock give 0, while any other case with Sprzedano at or below zero, including negative
        /// sales, gives 999.
        /// </summary>
        public decimal Wspolczynnik
        {
            get
            {
                if (Sprzedano > 0)
                {
                    return Decimal.Divide(Stan, Sprzedano);
                }
                else
                {
                    if (Sprzedano == 0 && Stan == 0)
                    {
                        return 0;
                    }
                    else
                    {
                        return 999;
                    }
                }
            }
        }
        public string Rodzaj { get; set; }
        public DateTime? OstatniaSprzedaz { get; set; }
        /// <summary>
        /// Whole days since OstatniaSprzedaz, measured against the local clock, so the value can
        /// change between reads; a null date or DateTime.MinValue both yield null.
        /// </summary>
        public Int32? DniOdOstatniejSprzedazy
        {
            get
            {
                if (OstatniaSprzedaz != null)
                {
                    if (OstatniaSprzedaz == DateTime.MinValue)
                    {
                        return null;
                    }
                    else
                    {
                        return (DateTime.Now - OstatniaSprzedaz).Value.Days;
                    }
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
