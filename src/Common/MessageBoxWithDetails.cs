/*
 * A resizable modal dialog that shows a message label, a read-only details box that scrolls both
 * ways with wrapping off, and a single OK button. The static Show builds the dialog, shows it
 * modally and disposes it once it closes.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Common
{
    internal class MessageBoxWithDetails : Form
    {
        private IContainer components;
        private Label message;
        private TextBox details;

        public MessageBoxWithDetails(string message, string caption, string details)
        {
            InitializeComponent();
            this.message.Text = message;
            this.Text = caption;
            this.details.Text = details;
        }

        /// <summary>
        /// Shows the dialog modally on the calling thread and returns when it is closed. A modal
        /// dialog pumps its own messages, so this also works from worker threads.
        /// </summary>
        public static void Show(string message, string caption, string details)
        {
            using (var dlg = new MessageBoxWithDetails(message, caption, details))
                dlg.ShowDialog();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The OK button is both AcceptButton and CancelButton, so Enter and Escape both close the
        /// dialog with OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.message = new Label();
            this.details = new TextBox();
            var btnOkay = new Button();
            this.SuspendLayout();
            // 
            // message
            // 
            this.message.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.message.Location = new Point(12, 9);
            this.message.Name = "message";
            this.message.Size = new Size(460, 48);
            this.message.TabIndex = 0;
            this.message.Text = "[Message]";
            // 
            // details
            // 
            this.details.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.details.Location = new Point(12, 60);
            this.details.Multiline = true;
            this.details.Name = "details";
            this.details.ReadOnly = true;
            this.details.ScrollBars = ScrollBars.Both;
            this.details.Size = new Size(460, 160);
            this.details.TabIndex = 2;
            this.details.WordWrap = false;
            // 
            // btnOkay
            // 
            btnOkay.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOkay.DialogResult = DialogResult.OK;
            btnOkay.Location = new Point(397, 228);
            btnOkay.Name = "btnOkay";
            btnOkay.Size = new Size(75, 23);
            btnOkay.TabIndex = 1;
            btnOkay.Text = "OK";
            btnOkay.UseVisualStyleBackColor = true;
            // 
            // MessageBoxWithDetails
            // 
            this.AcceptButton = btnOkay;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = btnOkay;
            this.ClientSize = new Size(484, 261);
            this.Controls.Add(btnOkay);
            this.Controls.Add(this.details);
            this.Controls.Add(this.message);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(300, 200);
            this.Name = "MessageBoxWithDetails";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "[Caption]";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
