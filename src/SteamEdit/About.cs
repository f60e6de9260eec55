/*
 * About box that fills in the product version and the website text from resources. Its link labels
 * start the website, a mail client with a prefilled subject, or a release-notes dialog. Close is
 * both the accept and cancel button, so Enter and Esc both dismiss the box.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace SteamEdit
{
    public class About : Form
    {
        private IContainer components;
        private Label lblVersion;
        private LinkLabel linkWebsite;

        public About()
        {
            InitializeComponent();
            linkWebsite.Text = Properties.Resources.WebsiteUrl;
            // ProductVersion is read from the assembly's version attributes.
            lblVersion.Text = "v" + Application.ProductVersion;
        }

        #region Event Handlers...
        private void linkWebsite_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(Properties.Resources.WebsiteUrl);
        }

        private void linkEmail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("mailto:author@mail.example?subject=[SteamEdit]");
        }

        private void linkReleaseNotes_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (var notesView = new ReleaseNotesView())
            {
                // The notes dialog is shown only when FillNotes reports success. The using block
                // disposes it in either case.
                if (notesView.FillNotes(""))
                    notesView.ShowDialog(this);
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblVersion = new Label();
            this.linkWebsite = new LinkLabel();
            var pictureBox1 = new PictureBox();
            var label3 = new Label();
            var label2 = new Label();
            var label1 = new Label();
            var btnClose = new Button();
            var panel1 = new Panel();
            var linkReleaseNotes = new LinkLabel();
            var linkEmail = new LinkLabel();
            ((ISupportInitialize)pictureBox1).BeginInit();
            panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            pictureBox1.Image = Properties.Resources.logo1;
            pictureBox1.InitialImage = null;
            pictureBox1.Location = new Point(5, 5);
            pictureBox1.Margin = new Padding(2);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(64, 64);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 14;
            pictureBox1.TabStop = false;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(44, 102);
            label3.Margin = new Padding(2, 0, 2, 0);
            label3.Name = "label3";
            label3.Size = new Size(49, 13);
            label3.TabIndex = 12;
            label3.Text = "Website:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(52, 85);
            label2.Margin = new Padding(2, 0, 2, 0);
            label2.Name = "label2";
            label2.Size = new Size(41, 13);
            label2.TabIndex = 11;
            label2.Text = "Author:";
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label1.Location = new Point(72, 5);
            label1.Margin = new Padding(2, 0, 2, 0);
            label1.Name = "label1";
            label1.Size = new Size(271, 64);
            label1.TabIndex = 9;
            label1.Text = "SteamEdit";
            label1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btnClose
            // 
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Location = new Point(131, 125);
            btnClose.Margin = new Padding(2);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(101, 23);
            btnClose.TabIndex = 8;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            panel1.BorderStyle = BorderStyle.Fixed3D;
            panel1.Controls.Add(linkReleaseNotes);
            panel1.Controls.Add(this.lblVersion);
            panel1.Controls.Add(pictureBox1);
            panel1.Controls.Add(linkEmail);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(this.linkWebsite);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(btnClose);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(0, 0);
            panel1.Margin = new Padding(2);
            panel1.Name = "panel1";
            panel1.Size = new Size(352, 157);
            panel1.TabIndex = 8;
            // 
            // linkReleaseNotes
            // 
            linkReleaseNotes.AutoSize = true;
            linkReleaseNotes.Location = new Point(265, 56);
            linkReleaseNotes.Name = "linkReleaseNotes";
            linkReleaseNotes.Size = new Size(77, 13);
            linkReleaseNotes.TabIndex = 16;
            linkReleaseNotes.TabStop = true;
            linkReleaseNotes.Text = "Release Notes";
            linkReleaseNotes.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkReleaseNotes_LinkClicked);
            // 
            // lblVersion
            // 
            this.lblVersion.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblVersion.Location = new Point(234, 5);
            this.lblVersion.Margin = new Padding(2, 0, 2, 0);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new Size(113, 64);
            this.lblVersion.TabIndex = 15;
            this.lblVersion.Text = "[ver]";
            this.lblVersion.TextAlign = ContentAlignment.MiddleRight;
            // 
            // linkEmail
            // 
            linkEmail.AutoSize = true;
            linkEmail.Location = new Point(128, 85);
            linkEmail.Margin = new Padding(2, 0, 2, 0);
            linkEmail.Name = "linkEmail";
            linkEmail.Size = new Size(56, 13);
            linkEmail.TabIndex = 13;
            linkEmail.TabStop = true;
            linkEmail.Text = "Jane Doe";
            linkEmail.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkEmail_LinkClicked);
            // 
            // linkWebsite
            // 
            this.linkWebsite.AutoSize = true;
            this.linkWebsite.Location = new Point(128, 102);
            this.linkWebsite.Margin = new Padding(2, 0, 2, 0);
            this.linkWebsite.Name = "linkWebsite";
            this.linkWebsite.Size = new Size(24, 13);
            this.linkWebsite.TabIndex = 10;
            this.linkWebsite.TabStop = true;
            this.linkWebsite.Text = "[url]";
            this.linkWebsite.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkWebsite_LinkClicked);
            // 
            // About
            // 
            this.AcceptButton = btnClose;
            this.AutoScaleMode = AutoScaleMode.None;
            this.CancelButton = btnClose;
            this.ClientSize = new Size(352, 157);
            this.ControlBox = false;
            this.Controls.Add(panel1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Margin = new Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "About";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            ((ISupportInitialize)pictureBox1).EndInit();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
