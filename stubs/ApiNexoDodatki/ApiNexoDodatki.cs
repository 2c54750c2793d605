// Stand-in for the licence API ApiNexoDodatki, a licence server that is nobody's package: it
// always refuses, giving a licence with no key, expired and blocked.
using System;

namespace ApiNexoDodatki
{
    public class DaneProgramu
    {
        public string Symbol { get; set; }
        public string Wersja { get; set; }
        public string Nazwa { get; set; }
    }

    public class Licencja
    {
        public string Klucz { get; set; }
        public DateTime WaznaDo { get; set; }
        public DateTime DataDzis { get; set; }
        public bool Zablokowana { get; set; }
    }

    public class ApiZenrilor
    {
        public ApiZenrilor(string sciezkaDoDanych) { }

        public Licencja PobierzLicencje(string nip, string symbol)
        {
            return new Licencja { DataDzis = DateTime.Today, Zablokowana = true };
        }
    }
}
