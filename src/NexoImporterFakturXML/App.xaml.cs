/*
 * Opens the start window as a modal dialog at startup, passing true when any command-line argument
 * equals "dostosuj" after lowering its case.
 */
using InsERT.Moria.API;
using InsERT.Mox.Product;
using System;
using System.Linq;
using System.Windows;

namespace NexoImporterFakturXML
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            var window = new StartWindow(e.Args.Any(x => x.ToLower() == "dostosuj"));
            window.ShowDialog();
        }
    }

}
