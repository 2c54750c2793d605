/*
 * Shows one product's monthly sales against its stock levels as a chart, with summary figures and
 * an export to an Excel workbook. The Loaded handler fetches both monthly series through
 * NexoHelperCore, derives the summary values into fields, then builds the chart. The export later
 * reads the same lists and fields, so it depends on that load having finished. The chart style
 * comes from four radio buttons whose choice is kept in application settings: the constructor
 * restores it, and UI_Loaded keeps the change handler idle until data exists. Series index 0
 * always carries sales and index 1 stocks.
 */
using InsERT.Moria.API;
using LiveCharts;
using LiveCharts.Wpf;
using Microsoft.Win32;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace NexoImporterFakturXML
{
    /// <summary>
    /// One monthly data point, a year and month pair with its value, used for both the sales and
    /// the stock series.
    /// </summary>
    public class WartoscWgOkresuObj
    {
        public int Rok { get; set; }
        public int Miesiac { get; set; }
        public decimal Wartosc { get; set; }
    }

    public partial class WindowWykres : Window
    {
        /// <summary>
        /// Row of the product being shown; supplies its id, symbol, name and current stock.
        /// </summary>
        private GridRow daneTw;
        private List<WartoscWgOkresuObj> ListaSprzedazy = new List<WartoscWgOkresuObj>();
        private List<WartoscWgOkresuObj> ListaStanow = new List<WartoscWgOkresuObj>();

        /// <summary>
        /// Stays false until the Loaded handler ends, so radio-button events raised while the
        /// constructor restores the saved chart type neither redraw nor save, and export is
        /// refused.
        /// </summary>
        private bool UI_Loaded = false;

        /// <summary>
        /// Summary values computed once in the Loaded handler and reused by the export, so the
        /// worksheet matches the labels.
        /// </summary>
        private decimal sredniPoziomZapasow = 0;
        private decimal sumaSprzedazy = 0;
        private decimal wskaznikRotacji = 0;
        private decimal wartoscMag = 0;
        private decimal cenaMag = 0;

        public WindowWykres(GridRow daneTw)
        {
            InitializeComponent();

            this.daneTw = daneTw;

            labelKartotekaInfo.Content = "Asortyment: [" + daneTw.TwSymbol + "] " + daneTw.TwNazwa;
            
            // Restores the chart type last saved by radioButtonChanged; a stored value outside 0–3
            // changes no button here.
            int typWykresu = Properties.Settings.Default.UI_TypWykresu;
            if (typWykresu == 0) { radioButtonSlupkowy.IsChecked = true; }
            else if (typWykresu == 1) { radioButtonSlupkowySkumulowany.IsChecked = true; }
            else if (typWykresu == 2) { radioButtonLiniowy.IsChecked = true; }
            else if (typWykresu == 3) { radioButtonLiniowoKolumnowy.IsChecked = true; }

            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        private void WindowWykres1_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ListaSprzedazy = NexoHelperCore.SprzedazWgOkresow(daneTw);
                ListaStanow = NexoHelperCore.ZapasyWgOkresow(daneTw);

                // Average of the monthly stock values; an empty list makes Average throw, which
                // lands in the catch below, shows the message and closes the window.
                sredniPoziomZapasow = ListaStanow.Select(x => x.Wartosc).Average();
                labelSrednioZapas.Content = "Średni zapas: " + sredniPoziomZapasow.ToString("N2");

                sumaSprzedazy = ListaSprzedazy.Select(x => x.Wartosc).Sum();
                labelSumaSprzedazy.Content = "Suma wydań: " + sumaSprzedazy.ToString("N2");

                // Turnover is total outflow over average stock, e.g. 120 / 40 = 3.00; it stays 0
                // when average stock is zero or negative, avoiding a division by zero.
                wskaznikRotacji = 0;
                if (sredniPoziomZapasow > 0)
                { wskaznikRotacji = sumaSprzedazy / sredniPoziomZapasow; }
                labelWskaznikRotacji.Content = "Wskaźnik rotacji: " + wskaznikRotacji.ToString("N2");

                wartoscMag = NexoHelperCore.WartoscMagazynowa(daneTw.TwId);
                // Unit warehouse price is total warehouse value over current stock, e.g. 500 / 20
                // = 25.00; with stock at or below zero it is shown as 0.
                cenaMag = daneTw.Stan > 0 ? wartoscMag / daneTw.Stan : 0;
                labelCenaMagazynowa.Content = "Cena magazynowa: " + cenaMag.ToString("N2");
                labelWartoscMagazynowa.Content = "Wartość magazynowa: " + wartoscMag.ToString("N2");
                labelStan.Content = "Stan: " + daneTw.Stan.ToString("N2");

                // The chart is built last, after both lists are filled, using whichever button the
                // constructor restored.
                UstawTypWykresu(PobierzTypWykresu());
            }
            catch (Exception ex)
            {
                MessageBox.Show("Wystąpił błąd:\n\n" + ex.Message);
                Close();
            }

            UI_Loaded = true;
        }

        /// <summary>
        /// Pads the month to two digits after the year, so month 3 gives "-03" and month 11 gives
        /// "-11", keeping every label the same length.
        /// </summary>
        private string PobierzX(int rok, int miesiac)
        {
            if (miesiac < 10) { return rok.ToString() + "-0" + miesiac.ToString(); }
            else { return rok.ToString() + "-" + miesiac.ToString(); }
        }

        /// <summary>
        /// Rebuilds the chart from scratch for type 0 (columns), 1 (percentage-stacked columns), 2
        /// (lines) or 3 (sales line over stock columns), then refills both series from the loaded
        /// lists.
        /// </summary>
        private void UstawTypWykresu(int typ)
        {
            try
            {
                var series = new SeriesCollection();

                //czyszczenie istniejacego wykresu
                chart.AxisX[0].Labels = new List<string>();
                // Step 1 asks the axis to put a label under every month rather than skipping some
                // when they crowd.
                chart.AxisX[0].Separator.Step = 1;
                chart.Series = series;
                chart.Zoom = ZoomingOptions.X;
                // Pins the Y axis at zero so bars and lines share a common baseline.
                chart.AxisY[0].MinValue = 0;

                //utwprzenie szeregu danych
                if (typ == 0)
                {
                    //slupkowy standardowy
                    series.Add(new ColumnSeries { Title = "Sprzedaż", Values = new ChartValues<decimal>() });
                    series.Add(new ColumnSeries { Title = "Zapasy", Values = new ChartValues<decimal>() });
                }
                else if (typ == 1)
                {
                    //slupkowy skumulowany
                    series.Add(new StackedColumnSeries { Title = "Sprzedaż", Values = new ChartValues<decimal>(), StackMode = LiveCharts.StackMode.Percentage });
                    // Percentage mode scales each month's two values to shares of their sum, so
                    // every column reaches 100% and shows the sales-to-stock proportion rather
                    // than amounts.
                    series.Add(new StackedColumnSeries { Title = "Zapasy", Values = new ChartValues<decimal>(), StackMode = LiveCharts.StackMode.Percentage });
                }
                else if (typ == 2)
                {
                    //liniowy
                    series.Add(new LineSeries
                    {
                        Title = "Sprzedaż",
                        Values = new ChartValues<decimal>(),
                        LineSmoothness = 0,
                    });
                    series.Add(new LineSeries
                    {
                        Title = "Zapasy",
                        Values = new ChartValues<decimal>(),
                        LineSmoothness = 0
                    });
                }
                else if (typ == 3)
                {
                    //liniowo-slupkowy
                    series.Add(new LineSeries
                    {
                        Title = "Sprzedaż",
                        Values = new ChartValues<decimal>(),
                        LineSmoothness = 0,
                    });
                    series.Add(new ColumnSeries { Title = "Zapasy", Values = new ChartValues<decimal>() });
                }

                // Only the sales list supplies axis labels; stock values are paired with them
                // purely by list position.
                for (int i = 0; i < ListaSprzedazy.Count; i++)
                {
                    //dodanie standardowych danych
                    series[0].Values.Add(ListaSprzedazy[i].Wartosc);
                    chart.AxisX[0].Labels.Add(PobierzX(ListaSprzedazy[i].Rok, ListaSprzedazy[i].Miesiac));
                }

                for (int i = 0; i < ListaStanow.Count; i++)
                {
                    //dodanie dodatkowychdanych
                    series[1].Values.Add(ListaStanow[i].Wartosc);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Maps the checked button to the type code used by UstawTypWykresu and the saved setting;
        /// returns 0 when none is checked.
        /// </summary>
        private int PobierzTypWykresu()
        {
            int typ = 0;

            if (radioButtonSlupkowy.IsChecked == true) { typ = 0; }
            else if (radioButtonSlupkowySkumulowany.IsChecked == true) { typ = 1; }
            else if (radioButtonLiniowy.IsChecked == true) { typ = 2; }
            else if (radioButtonLiniowoKolumnowy.IsChecked == true) { typ = 3; }

            return typ;
        }

        private void radioButton_Checked(object sender, RoutedEventArgs e)
        {
            radioButtonChanged();
        }

        private void radioButton_Unchecked(object sender, RoutedEventArgs e)
        {
            radioButtonChanged();
        }

        /// <summary>
        /// Shared by the Checked and Unchecked handlers, so one switch between buttons can run it
        /// twice; each run saves the current choice and redraws.
        /// </summary>
        private void radioButtonChanged()
        {
            if (UI_Loaded == true)
            {
                int typ = PobierzTypWykresu();

                try
                {
                    // A failed settings save is ignored so the chart is still redrawn with the new
                    // type.
                    Properties.Settings.Default.UI_TypWykresu = typ;
                    Properties.Settings.Default.Save();
                }
                catch (Exception) { }

                UstawTypWykresu(typ);
            }
        }

        private void WindowWykres1_Closed(object sender, EventArgs e)
        {
            chart = null;
        }

        private void menuItemEksportuj_Click(object sender, RoutedEventArgs e)
        {
            // Export needs the lists and summary fields filled in the Loaded handler, so it is
            // refused until that handler has run.
            if (!UI_Loaded || ListaSprzedazy == null || ListaStanow == null)
            {
                MessageBox.Show("Dane nie zostały jeszcze w pełni załadowane.", "Informacja", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            try
            {
                // The workbook is built in memory first; nothing is written to disk unless the
                // user confirms the save dialog below.
                using (var package = new ExcelPackage())
                {
                    var arkusz = package.Workbook.Worksheets.Add("Dane szczegółowe");

                    // 1. Opis produktu
                    arkusz.Cells[1, 1].Value = "Asortyment:";
                    arkusz.Cells[1, 2].Value = "[" + daneTw.TwSymbol + "] " + daneTw.TwNazwa;
                    arkusz.Cells["A1:B1"].Style.Font.Bold = true;

                    // 2. Podsumowanie
                    arkusz.Cells[3, 1].Value = "Podsumowanie";
                    arkusz.Cells[3, 1].Style.Font.Bold = true;
                    arkusz.Cells[4, 1].Value = "Suma wydań:";
                    arkusz.Cells[4, 2].Value = sumaSprzedazy;
                    arkusz.Cells[5, 1].Value = "Średni zapas:";
                    arkusz.Cells[5, 2].Value = sredniPoziomZapasow;
                    arkusz.Cells[6, 1].Value = "Wskaźnik rotacji:";
                    arkusz.Cells[6, 2].Value = wskaznikRotacji;
                    arkusz.Cells[7, 1].Value = "Aktualny stan:";
                    arkusz.Cells[7, 2].Value = daneTw.Stan;
                    arkusz.Cells[8, 1].Value = "Cena magazynowa:";
                    arkusz.Cells[8, 2].Value = cenaMag;
                    arkusz.Cells[9, 1].Value = "Wartość magazynowa:";
                    arkusz.Cells[9, 2].Value = wartoscMag;
                    // Rows 4–9 of column B hold the six summary numbers; they are shown with two
                    // decimals while the cells keep numeric values.
                    arkusz.Cells["B4:B9"].Style.Numberformat.Format = "0.00"; // Format liczbowy dla podsumowania

                    // 3. Nagłówki tabeli danych miesięcznych
                    arkusz.Cells[11, 1].Value = "Dane miesięczne";
                    arkusz.Cells[11, 1].Style.Font.Bold = true;

                    arkusz.Cells[12, 1].Value = "Okres";
                    arkusz.Cells[12, 2].Value = "Sprzedaż";
                    arkusz.Cells[12, 3].Value = "Zapas";
                    arkusz.Cells["A12:C12"].Style.Font.Bold = true;

                    // 4. Eksport danych z listy (zaczynamy od wiersza 13)
                    // Zakładamy, że ListaSprzedazy i ListaStanow mają ten sam układ chronologiczny
                    for (int i = 0; i < ListaSprzedazy.Count; i++)
                    {
                        // Monthly rows start below the header in row 12, so entry 0 goes to row 13
                        // and entry n-1 to row 12 + n.
                        int rowIdx = i + 13;

                        arkusz.Cells[rowIdx, 1].Value = PobierzX(ListaSprzedazy[i].Rok, ListaSprzedazy[i].Miesiac);
                        arkusz.Cells[rowIdx, 2].Value = ListaSprzedazy[i].Wartosc;

                        // Stock entries past the number of sales entries are not written, and a
                        // shorter stock list leaves the stock cell empty.
                        if (i < ListaStanow.Count)
                        {
                            arkusz.Cells[rowIdx, 3].Value = ListaStanow[i].Wartosc;
                        }
                    }

                    // Formatowanie danych miesięcznych jako liczby
                    if (ListaSprzedazy.Count > 0)
                    {
                        // The range spans columns B and C from row 13 to the last monthly row;
                        // with no months its end row would be 12, above the start, so formatting
                        // is skipped.
                        arkusz.Cells[13, 2, 12 + ListaSprzedazy.Count, 3].Style.Numberformat.Format = "0.00";
                    }

                    arkusz.Cells["A:C"].AutoFitColumns();

                    // 5. Okno zapisu pliku
                    using (var okno = new System.Windows.Forms.SaveFileDialog())
                    {
                        okno.Filter = "Plik Excel (*.xlsx)|*.xlsx";
                        okno.Title = "Zapisz raport szczegółowy";
                        // Suggests a name from the product symbol with spaces turned into
                        // underscores, e.g. symbol "AB 12" gives Raport_AB_12.xlsx.
                        okno.FileName = $"Raport_{daneTw.TwSymbol.Replace(" ", "_")}.xlsx";

                        // Cancelling the dialog discards the in-memory workbook without any
                        // message.
                        if (okno.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            package.SaveAs(new FileInfo(okno.FileName));
                            MessageBox.Show("Zapisano", "", MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while building or saving the workbook, such as a file held open
                // elsewhere, is reported here instead of escaping the click handler.
                MessageBox.Show(ex.Message, "Błąd eksportu danych", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
