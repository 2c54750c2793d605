/*
 * Holds process-wide add-on settings and helpers: the version, the key entered by the user and a
 * shared ApiZenrilor client built during static initialisation from a per-user data folder.
 * CzyWaznaLicencja fills the add-on description via Pobierz_DaneDodatku, fetches the license for a
 * tax number through that client and compares it with PodanyKlucz, so PodanyKlucz must be set
 * first. The admin helpers restart the entry assembly elevated with the argument "dostosuj" and
 * then shut down the current WPF application.
 */
using System;
using System.IO;
using ApiNexoDodatki;
using System.Security.Principal;
using System.Diagnostics;
using System.Windows;
using System.Reflection;

public static class UstawieniaGlobalne
{
    public static string Wersja = "1.1.0";
    public static string PromoLink = "http://www.dodatki-nexo.example/promo_launcher/nexo.php?dodatek=twSlaboRotujace_NEXO";
    public static string LinkKup = "https://www.dodatki-nexo.example/moduly/nexo/towary_slabo_rotujace.html#kup";
    public static string LinkPobierz = "https://www.dodatki-nexo.example/moduly/nexo/towary_slabo_rotujace.html#pobieranie";

    public static string PodanyKlucz = "";
    public static string[] InfoOWersji;
    /// <summary>
    /// Single shared instance; Pobierz_DaneDodatku overwrites its fields and returns the same
    /// object on every call.
    /// </summary>
    private static DaneProgramu DaneDodatku = new DaneProgramu();
    public static string SciezkaAppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

    /// <summary>
    /// Static initialisers run in textual order, so this must stay below SciezkaAppData and above
    /// ApiZenrilor, which reads it.
    /// </summary>
    public static string SciezkaDoDanych = System.IO.Path.Combine(SciezkaAppData, "ZENRILOR", "Subiekt nexo PRO - Towary slabo rotujace");

    public static ApiZenrilor ApiZenrilor = new ApiZenrilor(SciezkaDoDanych);

    public static ApiNexoDodatki.DaneProgramu Pobierz_DaneDodatku()
    {
        DaneDodatku.Symbol = "twSlaboRotujace_NEXO";
        DaneDodatku.Wersja = Wersja;
        DaneDodatku.Nazwa = "Subiekt nexo PRO - Towary słabo rotujące";
        return DaneDodatku;
    }

    public static bool CzyWaznaLicencja(string nip)
    {
        bool poprawna = false;
        try
        {
            // The "demo" tax number is never checked against a license and always reports false.
            if (nip != "demo")
            {
                DaneProgramu daneProgramu = Pobierz_DaneDodatku();

                if (daneProgramu != null)
                {
                    Licencja licencja = ApiZenrilor.PobierzLicencje(nip, daneProgramu.Symbol);

                    // Valid only when the stored key is non-empty, matches PodanyKlucz exactly,
                    // and WaznaDo is not before the license's own DataDzis rather than the local
                    // clock; any exception, including one from the fetch, leaves the result false.
                    if (licencja.Klucz != null && licencja.Klucz != "" && licencja.Klucz == PodanyKlucz && licencja.WaznaDo >= licencja.DataDzis)
                    {
                        if (licencja.Zablokowana == false)
                        {
                            poprawna = true;
                        }
                        else
                        {
                            poprawna = false;
                        }
                    }
                }
            }
        }
        catch { }
        return poprawna;
    }

    #region ADMIN
    public static bool IsAdministrator()
    {
        return (new WindowsPrincipal(WindowsIdentity.GetCurrent())).IsInRole(WindowsBuiltInRole.Administrator);
    }

    public static void ElevateApp()
    {
        RunAsElevated(Assembly.GetEntryAssembly().Location, "dostosuj");

        // Waits one second after launching the elevated copy before closing this one.
        System.Threading.Thread.Sleep(1000);
        Application.Current.Shutdown();
    }

    static Process RunAsElevated(string path, string args = "", bool UseShellExecute = true)
    {
        return Process.Start(new ProcessStartInfo(path)
        {
            UseShellExecute = UseShellExecute,
            Verb = "runas",
            Arguments = args,
            RedirectStandardError = !UseShellExecute,
            RedirectStandardOutput = !UseShellExecute
        });
    }
    #endregion
}
