/*
 * Dialog that picks a from/to pair among "none", "partial" and "full". After an OK result, the
 * caller reads From and To. Both lists are drop-down-only and start at "none", so each property
 * returns one of those three strings.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SteamEdit
{
    public class ControllerBatch : Form
    {
        private IContainer components;
        private ComboBox listFrom;
        private ComboBox listTo;

        /// <summary>
        /// The cast is valid because the lists hold only strings.
        /// </summary>
        public string From => (string)listFrom.SelectedItem;
        public string To => (string)listTo.SelectedItem;

        public ControllerBatch()
        {
            InitializeComponent();
            listFrom.Items.Add("none");
            listFrom.Items.Add("partial");
            listFrom.Items.Add("full");
            // Selecting by value works only after the items are added.
            listFrom.SelectedItem = "none";

            listTo.Items.Add("none");
            listTo.Items.Add("partial");
            listTo.Items.Add("full");
            listTo.SelectedItem = "none";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listFrom = new ComboBox();
            this.listTo = new ComboBox();
            var label1 = new Label();
            var label2 = new Label();
            var btnCancel = new Button();
            var btnOkay = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(12, 15);
            label1.Name = "label1";
            label1.Size = new Size(44, 13);
            label1.TabIndex = 0;
            label1.Text = "Change";
            // 
            // listFrom
            // 
            this.listFrom.DropDownStyle = ComboBoxStyle.DropDownList;
            this.listFrom.FormattingEnabled = true;
            this.listFrom.Location = new Point(63, 12);
            this.listFrom.Name = "listFrom";
            this.listFrom.Size = new Size(121, 21);
            this.listFrom.TabIndex = 1;
            // 
            // listTo
            // 
            this.listTo.DropDownStyle = ComboBoxStyle.DropDownList;
            this.listTo.FormattingEnabled = true;
            this.listTo.Location = new Point(63, 39);
            this.listTo.Name = "listTo";
            this.listTo.Size = new Size(121, 21);
            this.listTo.TabIndex = 3;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(40, 42);
            label2.Name = "label2";
            label2.Size = new Size(16, 13);
            label2.TabIndex = 2;
            label2.Text = "to";
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(109, 66);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 4;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOkay
            // 
            btnOkay.DialogResult = DialogResult.OK;
            btnOkay.Location = new Point(22, 66);
            btnOkay.Name = "btnOkay";
            btnOkay.Size = new Size(75, 23);
            btnOkay.TabIndex = 5;
            btnOkay.Text = "Okay";
            btnOkay.UseVisualStyleBackColor = true;
            // 
            // ControllerBatch
            // 
            this.AcceptButton = btnOkay;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(202, 105);
            this.ControlBox = false;
            this.Controls.Add(btnOkay);
            this.Controls.Add(btnCancel);
            this.Controls.Add(this.listTo);
            this.Controls.Add(label2);
            this.Controls.Add(this.listFrom);
            this.Controls.Add(label1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ControllerBatch";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
