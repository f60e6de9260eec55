/*
 * Dialog for picking a game and one of its launch entries. Games are listed sorted by title.
 * Choosing one fills the launch list with one line per entry, in entry order so an index maps
 * back, and preselects the first. Set turns the chosen entry into LaunchInfo with absolute paths
 * and enables OK only when there is one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using SteamEdit.Data;

namespace SteamEdit
{
	class SelectAppLaunch : Form
	{
		private IContainer components;
		private ComboBox appSelection;
		private ComboBox launchSelection;
		private Button btnOK;

		public LaunchItem LaunchInfo { get; private set; }

		public SelectAppLaunch()
		{
			InitializeComponent();

			var entries = new List<IAppInfoEntry>(SteamData.AppInfoData.Entries.Where(ent => ent.Type == AppInfoEntryType.Game));

			entries.Sort((a, b) => Common.StringTitleComparer.CompareStrings(a.ToString(), b.ToString()));

			appSelection.BeginUpdate();
			appSelection.Items.Clear();
			appSelection.Items.AddRange(entries.ToArray());
			appSelection.EndUpdate();

			Set(null, null);
		}

		private void appSelection_SelectedIndexChanged(object sender, EventArgs e)
		{
			Setup();
		}

		/// <summary>
		/// Runs on index changes, committed picks and typed text; with no item selected the launch
		/// list is emptied and disabled.
		/// </summary>
		private void Setup()
		{
			bool hasApp = appSelection.SelectedItem != null;

			launchSelection.Enabled = hasApp;
			btnOK.Enabled = false;
			launchSelection.Items.Clear();

			var appInfo = (IAppInfoEntry)appSelection.SelectedItem;
			if (appInfo != null)
			{
				launchSelection.Items.AddRange(appInfo.Launches.Items.Select(item =>
					string.Format("{0} : {1} {2} {3}", item.Label, item.Executable, item.Arguments, item.WorkingDir)).ToArray());
			}

			if (launchSelection.Items.Count > 0)
			{
				// Setting the index in code doesn't raise SelectionChangeCommitted, so Set is
				// called directly.
				launchSelection.SelectedIndex = 0;
				Set(appInfo, appInfo.Launches.Items.First());
			}
		}

		private void launchSelection_SelectionChangeCommitted(object sender, EventArgs e)
		{
			var appInfo = (IAppInfoEntry)appSelection.SelectedItem;
			var index = launchSelection.SelectedIndex;

			// ElementAtOrDefault yields null for an out-of-range index such as -1, which Set
			// treats as no choice.
			Set(appInfo, appInfo.Launches.Items.ElementAtOrDefault(index));
		}

		private void Set(IAppInfoEntry entry, LaunchItem item)
		{
			btnOK.Enabled = item != null; // toggle Ok button, on when item/index found

			if (item == null)
			{
				LaunchInfo = null;
				return;
			}

			// Example: install path C:\Games\X with Executable bin\a.exe gives
			// C:\Games\X\bin\a.exe; GetFullPath also resolves ".." parts.
			LaunchInfo = new LaunchItem
			{
				Label = item.Label,
				Executable = Path.GetFullPath(Path.Combine(entry.InstallPath, item.Executable)),
				Arguments = item.Arguments,
				WorkingDir = Path.GetFullPath(Path.Combine(entry.InstallPath, item.WorkingDir))
			};
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.appSelection = new ComboBox();
			this.launchSelection = new ComboBox();
			this.btnOK = new Button();
			Label label1 = new Label();
			Button btnCancel = new Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new Point(12, 40);
			label1.Name = "label1";
			label1.Size = new Size(69, 13);
			label1.TabIndex = 3;
			label1.Text = "Launch Item:";
			// 
			// appSelection
			// 
			this.appSelection.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.appSelection.AutoCompleteMode = AutoCompleteMode.Append;
			this.appSelection.AutoCompleteSource = AutoCompleteSource.ListItems;
			this.appSelection.FormattingEnabled = true;
			this.appSelection.Location = new Point(12, 12);
			this.appSelection.MaxDropDownItems = 16;
			this.appSelection.Name = "appSelection";
			this.appSelection.Size = new Size(360, 21);
			this.appSelection.TabIndex = 1;
			this.appSelection.SelectedIndexChanged += new EventHandler(this.appSelection_SelectedIndexChanged);
			this.appSelection.SelectionChangeCommitted += new EventHandler(this.appSelection_SelectedIndexChanged);
			this.appSelection.TextUpdate += new EventHandler(this.appSelection_SelectedIndexChanged);
			// 
			// launchSelection
			// 
			this.launchSelection.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.launchSelection.DropDownStyle = ComboBoxStyle.DropDownList;
			this.launchSelection.FormattingEnabled = true;
			this.launchSelection.Location = new Point(87, 38);
			this.launchSelection.Name = "launchSelection";
			this.launchSelection.Size = new Size(285, 21);
			this.launchSelection.TabIndex = 2;
			this.launchSelection.SelectionChangeCommitted += new EventHandler(this.launchSelection_SelectionChangeCommitted);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(297, 64);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 22);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(216, 64);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(75, 22);
			btnCancel.TabIndex = 5;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			// 
			// SelectAppLaunch
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleMode = AutoScaleMode.None;
			this.CancelButton = btnCancel;
			this.ClientSize = new Size(384, 91);
			this.ControlBox = false;
			this.Controls.Add(btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(label1);
			this.Controls.Add(this.launchSelection);
			this.Controls.Add(this.appSelection);
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MaximumSize = new Size(8995, 130);
			this.MinimizeBox = false;
			this.MinimumSize = new Size(258, 130);
			this.Name = "SelectAppLaunch";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Select Launch Info";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
