/*
 * Keeps filter settings in mutable static fields shared across the process; both dates are read
 * from the clock only once, when the class is first used.
 */
using System;

namespace NexoImporterFakturXML
{
    public static class UstawieniaFiltrowania
    {
        public static int IdMag = -1;

        public static int IdGrupTw = -1;
        public static DateTime DataOd = new DateTime(DateTime.Now.Year, 1, 1);

        public static DateTime DataDo = DateTime.Now;

        public static int? NiesprzedaneOdDni = null;

    }
}
