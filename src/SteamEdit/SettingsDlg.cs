/*
 * Binds three saved flags to checkboxes: Load copies Settings into them, and closing copies them
 * back and saves, but only when DialogResult is OK, so any other close discards the edits.
 */
using System;
using System.Windows.Forms;
using SteamEdit.Data;
using Common;

namespace SteamEdit
{
    partial class SettingsDlg : Form
    {
        public SettingsDlg()
            : base()
        {
            InitializeComponent();
        }

        private void Settings_Load(object sender, EventArgs e)
        {
            checkEnableCompleted.Checked = Settings.Default.EnableCompleted;
            checkEnabledHidden.Checked = Settings.Default.EnableHidden;
            checkEnableAutoUpdate.Checked = Settings.Default.EnableAutoUpdate;
        }

        private void SettingsDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The OK button carries DialogResult.OK and is the AcceptButton, so clicking it or
            // pressing Enter reaches the save.
            if (DialogResult == DialogResult.OK)
            {
                Settings.Default.EnableCompleted = checkEnableCompleted.Checked;
                Settings.Default.EnableHidden = checkEnabledHidden.Checked;
                Settings.Default.EnableAutoUpdate = checkEnableAutoUpdate.Checked;
                Settings.Default.Save();
            }
        }
    }
}
