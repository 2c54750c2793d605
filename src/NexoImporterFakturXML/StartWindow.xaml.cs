/*
 * Connects to the database from saved settings, checks the licence for the connected company's NIP
 * and only then enables the filter and list panel. It fills the warehouse and group lists from
 * NexoHelperCore. "Pokaż" copies the on-screen filters into the static UstawieniaFiltrowania,
 * which PobierzTowary reads, so the filters must be written before each load. The shown list is
 * the set of GridRow items, and double-clicking a row opens a chart window for it. Saving settings
 * writes Properties.Settings.Default and reconnects through the same Polacz path.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NexoImporterFakturXML
{
    public partial class StartWindow : Window
    {
        /// <summary>
        /// Set once in the constructor; on Loaded it decides whether the settings panel opens
        /// instead of a connection attempt.
        /// </summary>
        private bool dostosuj;

        public StartWindow(bool dostosuj)
        {
            InitializeComponent();

            this.dostosuj = dostosuj;
            // Pickers start from the shared filter period, so a reopened window shows the period
            // last used.
            datePickerOd.SelectedDate = UstawieniaFiltrowania.DataOd;
            datePickerDo.SelectedDate = UstawieniaFiltrowania.DataDo;
        }

        private void StartWindow1_Loaded(object sender, RoutedEventArgs e)
        {
            if (dostosuj) { PokazUstawienia(); }
            else { Polacz(); }
        }

        /// <summary>
        /// Connects with the saved settings and checks the licence for the company's NIP. The
        /// filters and the list stay off unless the licence is valid.
        /// </summary>
        private void Polacz()
        {
            // Disabled first so that an exception or a refused licence leaves the panel off; only
            // the last step of the try turns it back on.
            dockPanelDane.IsEnabled = false;
            var ustawienia = Properties.Settings.Default;

            try
            {
                NexoHelperCore.Polacz(ustawienia.Serwer, ustawienia.BazaDanych, ustawienia.Operator, ustawienia.Haslo);
                UstawieniaGlobalne.PodanyKlucz = ustawienia.KluczLicencji;

                // NIP is read through the open connection, so this check can only follow
                // NexoHelperCore.Polacz.
                if (!UstawieniaGlobalne.CzyWaznaLicencja(NexoHelperCore.NIP()))
                {
                    if (MessageBox.Show("Brak ważnej licencji na dodatek.\n\nCzy otworzyć stronę zakupu?", "Licencja", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                    {
                        Process.Start(UstawieniaGlobalne.LinkKup);
                    }
                    return;
                }

                comboBoxMagazyn.ItemsSource = NexoHelperCore.Magazyny();
                // Selection is set after ItemsSource so the saved id can match a loaded item.
                comboBoxMagazyn.SelectedValue = UstawieniaFiltrowania.IdMag;
                comboBoxGrupa.ItemsSource = NexoHelperCore.GrupyAsortymentu();
                comboBoxGrupa.SelectedValue = UstawieniaFiltrowania.IdGrupTw;
                dockPanelDane.IsEnabled = true;
            }
            catch (Exception ex)
            {
                // The panel stays disabled here because the enabling step was not reached.
                MessageBox.Show("Wystąpił błąd:\n\n" + ex.Message);
            }
        }

        private void menuItemDostosuj_Click(object sender, RoutedEventArgs e)
        {
            // Without administrator rights the program restarts elevated with "dostosuj".
            if (UstawieniaGlobalne.IsAdministrator()) { PokazUstawienia(); }
            else { UstawieniaGlobalne.ElevateApp(); }
        }

        private void PokazUstawienia()
        {
            // Fields are refilled from saved settings each time, so unsaved edits from an earlier
            // opening are dropped.
            var ustawienia = Properties.Settings.Default;
            textBoxSerwer.Text = ustawienia.Serwer;
            textBoxBazaDanych.Text = ustawienia.BazaDanych;
            textBoxOperator.Text = ustawienia.Operator;
            passwordBoxHaslo.Password = ustawienia.Haslo;
            textBoxKluczLicencji.Text = ustawienia.KluczLicencji;
            borderUstawienia.Visibility = Visibility.Visible;
        }

        private void buttonZapisz_Click(object sender, RoutedEventArgs e)
        {
            var ustawienia = Properties.Settings.Default;
            ustawienia.Serwer = textBoxSerwer.Text;
            ustawienia.BazaDanych = textBoxBazaDanych.Text;
            ustawienia.Operator = textBoxOperator.Text;
            ustawienia.Haslo = passwordBoxHaslo.Password;
            ustawienia.KluczLicencji = textBoxKluczLicencji.Text;
            ustawienia.Save();

            borderUstawienia.Visibility = Visibility.Collapsed;
            // Reconnects with the new values, so the licence check is repeated against the newly
            // saved key.
            Polacz();
        }

        private void buttonPokaz_Click(object sender, RoutedEventArgs e)
        {
            // An empty field means no filter on the days since the last sale.
            int? niesprzedaneOdDni = null;
            // Trim makes "  " count as empty and "12 " parse as 12; "abc" or "1.5" shows the
            // message and returns before any filter is changed.
            if (textBoxNiesprzedaneOdDni.Text.Trim() != "")
            {
                if (!int.TryParse(textBoxNiesprzedaneOdDni.Text.Trim(), out int dni))
                {
                    MessageBox.Show("Liczba dni musi być liczbą całkowitą.", "Informacja", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
                niesprzedaneOdDni = dni;
            }

            // All filters are stored before PobierzTowary, which takes no arguments and reads them
            // from UstawieniaFiltrowania.
            UstawieniaFiltrowania.IdMag = (int)comboBoxMagazyn.SelectedValue;
            UstawieniaFiltrowania.IdGrupTw = (int)comboBoxGrupa.SelectedValue;
            // A cleared picker keeps the previous bound instead of storing null.
            UstawieniaFiltrowania.DataOd = datePickerOd.SelectedDate ?? UstawieniaFiltrowania.DataOd;
            UstawieniaFiltrowania.DataDo = datePickerDo.SelectedDate ?? UstawieniaFiltrowania.DataDo;
            UstawieniaFiltrowania.NiesprzedaneOdDni = niesprzedaneOdDni;

            try
            {
                // If loading throws, the grid keeps its old rows while the filters above are
                // already updated.
                dataGridTowary.ItemsSource = NexoHelperCore.PobierzTowary();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Wystąpił błąd:\n\n" + ex.Message);
            }
        }

        private void dataGridTowary_RowDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The cast requires the handler to be attached to rows; each row's Item is the bound
            // GridRow. Owned windows stay above this one and close with it, and Show is non-modal,
            // so several charts can be open.
            var okno = new WindowWykres((GridRow)((DataGridRow)sender).Item);
            okno.Owner = this;
            okno.Show();
        }
    }
}
