/*
 * Options form that loads the forecast cache hours, spot cache days and map provider from the
 * registry through RegistryUtil when it is built, then selects the matching combo box items. The
 * values read are kept in readonly fields and used only to set those initial selections. Save
 * converts the current selections back to a double or a string, writes them, and turns itself off.
 * Back closes the form without writing anything.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Fentetra.WinMobile.Util;

namespace Fentetra.WinMobile
{
    /// <summary>
    /// Options form that reads and writes the cache durations and the map provider in the registry.
    /// </summary>
    public class Settings : Form
    {
        private IContainer components;
        private MainMenu mainMenuSettings;
        private MenuItem menuItemBack;
        private Label labelForecastCache;
        private ComboBox comboBoxForecastCacheHours;
        private Label labelSpotCacheDuration;
        private ComboBox comboBoxSpotCacheDays;
        private Label labelMapProvider;
        private ComboBox comboBoxMapProvider;
        private MenuItem menuItemSave;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            mainMenuSettings = new MainMenu();
            menuItemBack = new MenuItem();
            labelForecastCache = new Label();
            comboBoxForecastCacheHours = new ComboBox();
            labelSpotCacheDuration = new Label();
            comboBoxSpotCacheDays = new ComboBox();
            labelMapProvider = new Label();
            comboBoxMapProvider = new ComboBox();
            menuItemSave = new MenuItem();
            SuspendLayout();
            // 
            // mainMenuSettings
            // 
            mainMenuSettings.MenuItems.Add(menuItemBack);
            mainMenuSettings.MenuItems.Add(menuItemSave);
            // 
            // menuItemBack
            // 
            menuItemBack.Text = "Back";
            menuItemBack.Click += menuItemBack_Click;
            // 
            // labelForecastCache
            // 
            labelForecastCache.Location = new System.Drawing.Point(8, 10);
            labelForecastCache.Name = "labelForecastCache";
            labelForecastCache.Size = new System.Drawing.Size(224, 20);
            labelForecastCache.Text = "Forecast cache duration (hours):";
            // 
            // comboBoxForecastCacheHours
            // 
            comboBoxForecastCacheHours.Items.Add("0");
            comboBoxForecastCacheHours.Items.Add("0.5");
            comboBoxForecastCacheHours.Items.Add("1");
            comboBoxForecastCacheHours.Items.Add("2");
            comboBoxForecastCacheHours.Items.Add("3");
            comboBoxForecastCacheHours.Items.Add("4");
            comboBoxForecastCacheHours.Items.Add("6");
            comboBoxForecastCacheHours.Items.Add("8");
            comboBoxForecastCacheHours.Items.Add("10");
            comboBoxForecastCacheHours.Items.Add("12");
            comboBoxForecastCacheHours.Items.Add("24");
            comboBoxForecastCacheHours.Items.Add("36");
            comboBoxForecastCacheHours.Items.Add("48");
            comboBoxForecastCacheHours.Items.Add("72");
            comboBoxForecastCacheHours.Items.Add("144");
            comboBoxForecastCacheHours.Items.Add("288");
            comboBoxForecastCacheHours.Location = new System.Drawing.Point(8, 33);
            comboBoxForecastCacheHours.Name = "comboBoxForecastCacheHours";
            comboBoxForecastCacheHours.Size = new System.Drawing.Size(65, 22);
            comboBoxForecastCacheHours.TabIndex = 1;
            // 
            // labelSpotCacheDuration
            // 
            labelSpotCacheDuration.Location = new System.Drawing.Point(8, 68);
            labelSpotCacheDuration.Name = "labelSpotCacheDuration";
            labelSpotCacheDuration.Size = new System.Drawing.Size(224, 20);
            labelSpotCacheDuration.Text = "Spot cache duration (days):";
            // 
            // comboBoxSpotCacheDays
            // 
            comboBoxSpotCacheDays.Items.Add("0");
            comboBoxSpotCacheDays.Items.Add("1");
            comboBoxSpotCacheDays.Items.Add("2");
            comboBoxSpotCacheDays.Items.Add("3");
            comboBoxSpotCacheDays.Items.Add("4");
            comboBoxSpotCacheDays.Items.Add("5");
            comboBoxSpotCacheDays.Items.Add("6");
            comboBoxSpotCacheDays.Items.Add("7");
            comboBoxSpotCacheDays.Items.Add("8");
            comboBoxSpotCacheDays.Items.Add("9");
            comboBoxSpotCacheDays.Items.Add("10");
            comboBoxSpotCacheDays.Items.Add("15");
            comboBoxSpotCacheDays.Items.Add("20");
            comboBoxSpotCacheDays.Items.Add("25");
            comboBoxSpotCacheDays.Items.Add("50");
            comboBoxSpotCacheDays.Items.Add("100");
            comboBoxSpotCacheDays.Items.Add("250");
            comboBoxSpotCacheDays.Items.Add("365");
            comboBoxSpotCacheDays.Location = new System.Drawing.Point(8, 91);
            comboBoxSpotCacheDays.Name = "comboBoxSpotCacheDays";
            comboBoxSpotCacheDays.Size = new System.Drawing.Size(65, 22);
            comboBoxSpotCacheDays.TabIndex = 9;
            // 
            // labelMapProvider
            // 
            labelMapProvider.Location = new System.Drawing.Point(8, 144);
            labelMapProvider.Name = "labelMapProvider";
            labelMapProvider.Size = new System.Drawing.Size(224, 20);
            labelMapProvider.Text = "Map provider:";
            // 
            // comboBoxMapProvider
            // 
            comboBoxMapProvider.Items.Add("Googlemaps");
            comboBoxMapProvider.Items.Add("Openstreetmap");
            comboBoxMapProvider.Location = new System.Drawing.Point(8, 167);
            comboBoxMapProvider.Name = "comboBoxMapProvider";
            comboBoxMapProvider.Size = new System.Drawing.Size(144, 22);
            comboBoxMapProvider.TabIndex = 14;
            // 
            // menuItemSave
            // 
            menuItemSave.Text = "Save";
            menuItemSave.Click += menuItemSave_Click;
            // 
            // Settings
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoScroll = true;
            ClientSize = new System.Drawing.Size(240, 268);
            Controls.Add(comboBoxMapProvider);
            Controls.Add(labelMapProvider);
            Controls.Add(comboBoxSpotCacheDays);
            Controls.Add(labelSpotCacheDuration);
            Controls.Add(comboBoxForecastCacheHours);
            Controls.Add(labelForecastCache);
            Menu = mainMenuSettings;
            Name = "Settings";
            Text = "Options";
            ResumeLayout(false);
        }

        private readonly double forecastCacheHours;
        private readonly double spotCacheDays;
        /// <summary>
        /// This default stays in place when reading Map throws, because the assignment below never
        /// runs. A first run therefore selects Googlemaps.
        /// </summary>
        private readonly string mapProvider = "Googlemaps";

        public Settings()
        {
            InitializeComponent();
            // On first run, the cache durations read as 0 but Map throws. The values read before
            // that are kept, and the combo boxes are set after the reads, so each shows its value
            // (or the first item).
            try
            {
                forecastCacheHours = RegistryUtil.GetDoubleValue(RegistryKeys.ForecastCacheHours);
                spotCacheDays = RegistryUtil.GetDoubleValue(RegistryKeys.SpotCacheDays);
                mapProvider = RegistryUtil.GetStringValue(RegistryKeys.Map);
            }
            catch (RegistryKeyNotFoundException)
            {
            }

            // Invariant formatting makes 0.5 become "0.5", which matches the combo box item
            // text.
            ComboBoxSetSelectedValue(comboBoxForecastCacheHours, forecastCacheHours.ToString(CultureInfo.InvariantCulture));
            ComboBoxSetSelectedValue(comboBoxSpotCacheDays, spotCacheDays.ToString(CultureInfo.InvariantCulture));
            // This match is case-sensitive, unlike the provider check in
            // SpotDetailScrollPanel.
            ComboBoxSetSelectedValue(comboBoxMapProvider, mapProvider);
        }

        /// <summary>
        /// Falls back to the first item when no item's text equals the value exactly. This throws
        /// if the box is empty.
        /// </summary>
        internal void ComboBoxSetSelectedValue(ComboBox comboBox, string value)
        {
            int count = 0;
            comboBox.SelectedIndex = count;
            foreach (Object o in comboBox.Items)
            {
                // Items are matched by their exact text, so a stored value that is not in the list
                // falls back to the first item. For example, a stored 5 forecast hours formats as
                // "5", which matches no item, so "0" is selected.
                if (o.ToString() == value)
                {
                    comboBox.SelectedIndex = count;
                    break;
                }
                count++;
            }
        }

        private void menuItemBack_Click(Object sender, EventArgs e)
        {
            // Any selections changed since the last Save are dropped here, because nothing is
            // written on close.
            Close();
        }

        private void menuItemSave_Click(Object sender, EventArgs e)
        {
            try
            {
                // Values are written one at a time. A failure on a later line leaves the earlier
                // values already saved.
                RegistryUtil.SaveValue(RegistryKeys.ForecastCacheHours, Convert.ToDouble(comboBoxForecastCacheHours.SelectedItem, CultureInfo.InvariantCulture));
                // An item such as "0.5" parses with the invariant culture to 0.5.
                // SaveValue(double) writes it back as "0.5", so the constructor can match it again
                // on the next open.
                RegistryUtil.SaveValue(RegistryKeys.SpotCacheDays, Convert.ToDouble(comboBoxSpotCacheDays.SelectedItem, CultureInfo.InvariantCulture));
                // The item text is stored unchanged, so the case-sensitive match in the
                // constructor finds it again on the next open.
                RegistryUtil.SaveValue(RegistryKeys.Map, comboBoxMapProvider.SelectedItem.ToString());
                MessageBox.Show("Settings saved.", "Settings");
                // Save stays disabled after a successful write until the form is reopened.
                menuItemSave.Enabled = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetFormattedExceptionMessage(ex), "Error");
                // Save is turned back on after an error so the user can try again.
                menuItemSave.Enabled = true;
            }
        }
    }
}
