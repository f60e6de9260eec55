/*
 * Edits a list of launch entries, each with a label, executable, arguments and working folder. The
 * constructor copies the given items into items, whose positions match the list box rows one for
 * one. Selecting a row fills the four text boxes, and typing in any box writes all four back into
 * the selected item and renames its row. The updating flag keeps those two handlers from setting
 * off each other. Entries are added blank, added from a SelectAppLaunch dialog, or removed, and
 * the browse buttons fill in paths made relative to installPath when they lie inside it.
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
	class LaunchEditor : Form
	{
		private IContainer components;
		private ListBox listLaunches;
		private TextBox txtLabel;
		private TextBox txtExecutable;
		private TextBox txtArguments;
		private TextBox txtWorkingDir;

		private readonly string installPath;
		private readonly List<LaunchItem> items;
		// Set while the text boxes or list rows are filled in code, so their events do not write back.
		private bool updating;

		/// <summary>
		/// The edited items in list order; copies of the ones given, so Cancel leaves those untouched.
		/// </summary>
		public List<LaunchItem> LaunchItems { get { return items; } }

		public LaunchEditor(IEnumerable<LaunchItem> launchItems, string installPath, string appName)
		{
			InitializeComponent();
			this.Text = "Edit Launch - " + appName;
			this.installPath = installPath;

			items = launchItems.Select(item => new LaunchItem
			{
				Label = item.Label,
				Executable = item.Executable,
				Arguments = item.Arguments,
				WorkingDir = item.WorkingDir
			}).ToList();

			foreach (LaunchItem item in items)
				listLaunches.Items.Add(RowText(item));

			// Setting index 0 on an empty list box would throw, so the first row is selected only
			// when there is one.
			if (items.Count > 0)
				listLaunches.SelectedIndex = 0;
		}

		private LaunchItem SelectedLaunch
		{
			// An index of -1 means no row is selected, which gives null.
			get { return listLaunches.SelectedIndex < 0 ? null : items[listLaunches.SelectedIndex]; }
		}

		// Items without a label are listed by their executable.
		private static string RowText(LaunchItem item)
		{
			return item.Label.Length > 0 ? item.Label : item.Executable;
		}

		private void listLaunches_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (updating)
				return;

			LaunchItem item = SelectedLaunch ?? new LaunchItem();
			// Each Text assignment raises field_TextChanged. Without the flag, the first
			// assignment would write the other boxes' stale values into the newly selected item.
			updating = true;
			txtLabel.Text = item.Label;
			txtExecutable.Text = item.Executable;
			txtArguments.Text = item.Arguments;
			txtWorkingDir.Text = item.WorkingDir;
			updating = false;
		}

		private void field_TextChanged(object sender, EventArgs e)
		{
			LaunchItem item = SelectedLaunch;
			if (updating || item == null)
				return;

			// All four boxes are read whichever one changed, so one handler serves every box.
			item.Label = txtLabel.Text;
			item.Executable = txtExecutable.Text;
			item.Arguments = txtArguments.Text;
			item.WorkingDir = txtWorkingDir.Text;

			// Replacing the row may raise SelectedIndexChanged; the flag stops that from refilling
			// the boxes while the user types.
			updating = true;
			listLaunches.Items[listLaunches.SelectedIndex] = RowText(item);
			updating = false;
		}

		private void AddLaunch(LaunchItem item)
		{
			items.Add(item);
			listLaunches.SelectedIndex = listLaunches.Items.Add(RowText(item));
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			AddLaunch(new LaunchItem { Label = "New" });
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			int index = listLaunches.SelectedIndex;
			if (index < 0)
				return;

			items.RemoveAt(index);
			listLaunches.Items.RemoveAt(index);
			// Removing row 2 of 3 selects min(2, 1) = 1; removing the only row gives min(0, -1) =
			// -1, which leaves no selection.
			listLaunches.SelectedIndex = Math.Min(index, items.Count - 1);
			// The index may end up unchanged (the next row moves up, or the list stays empty),
			// so the boxes are refilled here.
			listLaunches_SelectedIndexChanged(listLaunches, EventArgs.Empty);
		}

		private void btnCopy_Click(object sender, EventArgs e)
		{
			using (SelectAppLaunch dlg = new SelectAppLaunch())
			{
				if (dlg.ShowDialog(this) == DialogResult.OK)
					AddLaunch(dlg.LaunchInfo);
			}
		}

		/// <summary>
		/// A path inside the install folder is made relative to it ("bin/game.exe"); any other stays full.
		/// </summary>
		private string InstallRelative(string path)
		{
			// Trimming lets a folder given with or without a trailing separator match. Adding one
			// back keeps C:\Games\X2\a.exe from counting as inside C:\Games\X, and the install
			// folder itself stays a full path.
			string folder = installPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			if (path.StartsWith(folder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
				return Common.AppHelper.MakePathRelative(path, folder);
			return path;
		}

		private void btnBrowseExe_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Filter = "Programs (*.exe)|*.exe|All files (*.*)|*.*";
				dlg.InitialDirectory = installPath;
				if (dlg.ShowDialog(this) == DialogResult.OK)
					txtExecutable.Text = InstallRelative(dlg.FileName);
			}
		}

		private void btnBrowseDir_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dlg = new FolderBrowserDialog())
			{
				dlg.SelectedPath = installPath;
				if (dlg.ShowDialog(this) == DialogResult.OK)
					txtWorkingDir.Text = InstallRelative(dlg.SelectedPath);
			}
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
			this.listLaunches = new ListBox();
			this.txtLabel = new TextBox();
			this.txtExecutable = new TextBox();
			this.txtArguments = new TextBox();
			this.txtWorkingDir = new TextBox();
			Label label1 = new Label();
			Label label2 = new Label();
			Label label3 = new Label();
			Label label4 = new Label();
			Button btnBrowseExe = new Button();
			Button btnBrowseDir = new Button();
			Button btnAdd = new Button();
			Button btnRemove = new Button();
			Button btnCopy = new Button();
			Button btnOK = new Button();
			Button btnCancel = new Button();
			this.SuspendLayout();
			// 
			// listLaunches
			// 
			this.listLaunches.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.listLaunches.FormattingEnabled = true;
			this.listLaunches.IntegralHeight = false;
			this.listLaunches.Location = new Point(12, 12);
			this.listLaunches.Name = "listLaunches";
			this.listLaunches.Size = new Size(150, 144);
			this.listLaunches.TabIndex = 0;
			this.listLaunches.SelectedIndexChanged += new EventHandler(this.listLaunches_SelectedIndexChanged);
			// 
			// btnAdd
			// 
			btnAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnAdd.Location = new Point(12, 162);
			btnAdd.Name = "btnAdd";
			btnAdd.Size = new Size(72, 22);
			btnAdd.TabIndex = 1;
			btnAdd.Text = "Add";
			btnAdd.UseVisualStyleBackColor = true;
			btnAdd.Click += new EventHandler(this.btnAdd_Click);
			// 
			// btnRemove
			// 
			btnRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnRemove.Location = new Point(90, 162);
			btnRemove.Name = "btnRemove";
			btnRemove.Size = new Size(72, 22);
			btnRemove.TabIndex = 2;
			btnRemove.Text = "Remove";
			btnRemove.UseVisualStyleBackColor = true;
			btnRemove.Click += new EventHandler(this.btnRemove_Click);
			// 
			// btnCopy
			// 
			btnCopy.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnCopy.Location = new Point(12, 190);
			btnCopy.Name = "btnCopy";
			btnCopy.Size = new Size(150, 22);
			btnCopy.TabIndex = 3;
			btnCopy.Text = "Copy from game...";
			btnCopy.UseVisualStyleBackColor = true;
			btnCopy.Click += new EventHandler(this.btnCopy_Click);
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new Point(172, 15);
			label1.Name = "label1";
			label1.Size = new Size(36, 13);
			label1.TabIndex = 4;
			label1.Text = "Label:";
			// 
			// txtLabel
			// 
			this.txtLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.txtLabel.Location = new Point(245, 12);
			this.txtLabel.Name = "txtLabel";
			this.txtLabel.Size = new Size(227, 20);
			this.txtLabel.TabIndex = 5;
			this.txtLabel.TextChanged += new EventHandler(this.field_TextChanged);
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new Point(172, 41);
			label2.Name = "label2";
			label2.Size = new Size(63, 13);
			label2.TabIndex = 6;
			label2.Text = "Executable:";
			// 
			// txtExecutable
			// 
			this.txtExecutable.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.txtExecutable.Location = new Point(245, 38);
			this.txtExecutable.Name = "txtExecutable";
			this.txtExecutable.Size = new Size(197, 20);
			this.txtExecutable.TabIndex = 7;
			this.txtExecutable.TextChanged += new EventHandler(this.field_TextChanged);
			// 
			// btnBrowseExe
			// 
			btnBrowseExe.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnBrowseExe.Image = Properties.Resources.OpenFile;
			btnBrowseExe.Location = new Point(448, 37);
			btnBrowseExe.Name = "btnBrowseExe";
			btnBrowseExe.Size = new Size(24, 22);
			btnBrowseExe.TabIndex = 8;
			btnBrowseExe.UseVisualStyleBackColor = true;
			btnBrowseExe.Click += new EventHandler(this.btnBrowseExe_Click);
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.Location = new Point(172, 67);
			label3.Name = "label3";
			label3.Size = new Size(60, 13);
			label3.TabIndex = 9;
			label3.Text = "Arguments:";
			// 
			// txtArguments
			// 
			this.txtArguments.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.txtArguments.Location = new Point(245, 64);
			this.txtArguments.Name = "txtArguments";
			this.txtArguments.Size = new Size(227, 20);
			this.txtArguments.TabIndex = 10;
			this.txtArguments.TextChanged += new EventHandler(this.field_TextChanged);
			// 
			// label4
			// 
			label4.AutoSize = true;
			label4.Location = new Point(172, 93);
			label4.Name = "label4";
			label4.Size = new Size(69, 13);
			label4.TabIndex = 11;
			label4.Text = "Working Dir:";
			// 
			// txtWorkingDir
			// 
			this.txtWorkingDir.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.txtWorkingDir.Location = new Point(245, 90);
			this.txtWorkingDir.Name = "txtWorkingDir";
			this.txtWorkingDir.Size = new Size(197, 20);
			this.txtWorkingDir.TabIndex = 12;
			this.txtWorkingDir.TextChanged += new EventHandler(this.field_TextChanged);
			// 
			// btnBrowseDir
			// 
			btnBrowseDir.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			btnBrowseDir.Image = Properties.Resources.openfolderHS;
			btnBrowseDir.Location = new Point(448, 89);
			btnBrowseDir.Name = "btnBrowseDir";
			btnBrowseDir.Size = new Size(24, 22);
			btnBrowseDir.TabIndex = 13;
			btnBrowseDir.UseVisualStyleBackColor = true;
			btnBrowseDir.Click += new EventHandler(this.btnBrowseDir_Click);
			// 
			// btnOK
			// 
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(316, 190);
			btnOK.Name = "btnOK";
			btnOK.Size = new Size(75, 22);
			btnOK.TabIndex = 14;
			btnOK.Text = "OK";
			btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(397, 190);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(75, 22);
			btnCancel.TabIndex = 15;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			// 
			// LaunchEditor
			// 
			this.AcceptButton = btnOK;
			this.AutoScaleMode = AutoScaleMode.None;
			this.CancelButton = btnCancel;
			this.ClientSize = new Size(484, 224);
			this.ControlBox = false;
			this.Controls.Add(btnCancel);
			this.Controls.Add(btnOK);
			this.Controls.Add(btnBrowseDir);
			this.Controls.Add(this.txtWorkingDir);
			this.Controls.Add(label4);
			this.Controls.Add(this.txtArguments);
			this.Controls.Add(label3);
			this.Controls.Add(btnBrowseExe);
			this.Controls.Add(this.txtExecutable);
			this.Controls.Add(label2);
			this.Controls.Add(this.txtLabel);
			this.Controls.Add(label1);
			this.Controls.Add(btnCopy);
			this.Controls.Add(btnRemove);
			this.Controls.Add(btnAdd);
			this.Controls.Add(this.listLaunches);
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new Size(400, 250);
			this.Name = "LaunchEditor";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Edit Launch";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
