/*
 * Shows release notes from ReleaseNotes.txt in the application directory in a read-only text box.
 * FillNotes copies lines from the first "v" header up to, but not including, the header matching a
 * given version, and stores the first header's version in ShownVersion. The form closes itself
 * when the file is empty or can't be read, and on Escape.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace SteamEdit
{
	public class ReleaseNotesView : Form
	{
		private IContainer components;
		private TextBox textView;

		public string ShownVersion { get; private set; }

		public ReleaseNotesView()
		{
			InitializeComponent();
			ShownVersion = "";
		}

		/// <summary>
		/// Example: sinceVersion "1.1" over "v1.2 x", "fix a", "v1.1 y" keeps the first two lines,
		/// sets ShownVersion to "1.2" and returns true.
		/// </summary>
		public bool FillNotes(string sinceVersion)
		{
			bool any = false;
			ShownVersion = "";

			try
			{
				string[] notes = File.ReadAllLines(Path.Combine(Common.AppHelper.GetAppDirectory(), "ReleaseNotes.txt"));
				if (notes == null || notes.Length == 0)
				{
					Close();
					return false;
				}

				var text = new StringBuilder();
				string v = null;

				for (int i = 0; i < notes.Length; i++)
				{
					string line = notes[i];

					if (line.StartsWith("v"))
					{
						// Header "v1.2 notes" gives "1.2": the text after "v" up to the first
						// space, or to the end of a header without one.
						int space = line.IndexOf(' ');
						v = space < 0 ? line.Substring(1) : line.Substring(1, space - 1);
						if (ShownVersion.Length == 0)
						{
							ShownVersion = v;
						}

						if (v == sinceVersion)
						{
							break;
						}
					}

					// Lines before the first header are skipped.
					if (v != null)
					{
						any = true;
						// The added "\n" plus AppendLine leaves a blank line between entries.
						text.AppendLine(notes[i] + "\n");
					}
				}

				textView.Text = text.ToString();
			}
			catch (Exception ex)
			{
				Common.Log.WriteLine("Exception while reading release notes:\n{0}", ex.ToString());
				Close();
				return false;
			}

			return any;
		}

		private void ReleaseNotesView_Load(object sender, EventArgs e)
		{
			textView.SelectionStart = textView.Text.Length;
			textView.DeselectAll();
		}

		/// <summary>
		/// KeyPreview lets the form see Escape even while textView has focus.
		/// </summary>
		private void ReleaseNotesView_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				Close();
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
			this.textView = new TextBox();
			this.SuspendLayout();
			// 
			// textView
			// 
			this.textView.Dock = DockStyle.Fill;
			this.textView.Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.textView.Location = new Point(0, 0);
			this.textView.Multiline = true;
			this.textView.Name = "textView";
			this.textView.ReadOnly = true;
			this.textView.ScrollBars = ScrollBars.Both;
			this.textView.Size = new Size(630, 323);
			this.textView.TabIndex = 0;
			// 
			// ReleaseNotesView
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(630, 323);
			this.Controls.Add(this.textView);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReleaseNotesView";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Release Notes";
			this.Load += new EventHandler(this.ReleaseNotesView_Load);
			this.KeyDown += new KeyEventHandler(this.ReleaseNotesView_KeyDown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
