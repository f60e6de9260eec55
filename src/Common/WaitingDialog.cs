/*
 * A topmost "please wait" window with a marquee progress bar. ShowAndWait shows it modelessly,
 * pumps messages on the calling thread until the predicate turns false, then closes it. Attempts
 * to close the window during the wait are cancelled.
 */
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Common
{
    internal class WaitingDialog : Form
    {
        public string Message
        {
            get => message.Text;
            set => message.Text = value;
        }

        private bool _isWaiting;

        private IContainer components;
        private Label message;
        private ProgressBar progressBar1;

        public WaitingDialog() : this("")
        {
        }

        public WaitingDialog(string message)
        {
            InitializeComponent();
            this.Message = message;
        }

        public delegate bool WaitWhileDelegate();

        /// <summary>
        /// Blocks the caller until waitWhile returns false. The predicate is polled on the calling
        /// thread every 10 ms, so the awaited work must progress elsewhere or through events pumped
        /// here.
        /// </summary>
        public void ShowAndWait(IWin32Window parent, WaitWhileDelegate waitWhile)
        {
            Show(parent);

            _isWaiting = true;
            while(waitWhile())
            {
                // DoEvents keeps windows painting and responsive. The Sleep keeps the loop from
                // spinning a core.
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // The flag must be cleared before Close, or the FormClosing handler would cancel it.
            _isWaiting = false;
            Close();
        }

        public void ShowAndWait(WaitWhileDelegate waitWhile)
        {
            ShowAndWait(null, waitWhile);
        }

        private void WaitingDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Blocks user-initiated closes such as Alt+F4 while the wait is running.
            if(_isWaiting)
                e.Cancel = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.message = new Label();
            this.progressBar1 = new ProgressBar();
            this.SuspendLayout();
            // 
            // message
            // 
            this.message.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.message.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.message.Location = new Point(12, 8);
            this.message.Name = "message";
            this.message.Size = new Size(365, 42);
            this.message.TabIndex = 0;
            this.message.Text = "[Waiting...]";
            this.message.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progressBar1.Location = new Point(12, 54);
            this.progressBar1.Maximum = 1000;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(365, 22);
            this.progressBar1.Step = 1;
            this.progressBar1.Style = ProgressBarStyle.Marquee;
            this.progressBar1.TabIndex = 1;
            // 
            // WaitingDialog
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(383, 78);
            this.ControlBox = false;
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.message);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WaitingDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Please Wait...";
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(this.WaitingDialog_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
