/*
 * A small fixed dialog that asks what to set VR to. After it closes, Value gives the drop-down
 * choice as a ValueTag, either default or remove.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SteamEdit
{
    public class VRBatch : Form
    {
        public enum ValueTag
        {
            Default,
            Remove
        }

        private IContainer components;
        private ComboBox listValue;

        /// <summary>
        /// The list is a DropDownList preset to "default", and its items are in ValueTag's order,
        /// so the index is the value.
        /// </summary>
        public ValueTag Value => (ValueTag)listValue.SelectedIndex;

        public VRBatch()
        {
            InitializeComponent();
            // A tag added to ValueTag needs its item added here at the same position, or the cast
            // in Value gives the wrong tag.
            listValue.Items.Add("default");
            listValue.Items.Add("removed");
            listValue.SelectedItem = "default";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listValue = new ComboBox();
            var label1 = new Label();
            var btnCancel = new Button();
            var btnOkay = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(12, 15);
            label1.Name = "label1";
            label1.Size = new Size(51, 13);
            label1.TabIndex = 0;
            label1.Text = "Set VR to";
            // 
            // listValue
            // 
            this.listValue.DropDownStyle = ComboBoxStyle.DropDownList;
            this.listValue.FormattingEnabled = true;
            this.listValue.Location = new Point(63, 12);
            this.listValue.Name = "listValue";
            this.listValue.Size = new Size(121, 21);
            this.listValue.TabIndex = 1;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(109, 39);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOkay
            // 
            btnOkay.DialogResult = DialogResult.OK;
            btnOkay.Location = new Point(22, 39);
            btnOkay.Name = "btnOkay";
            btnOkay.Size = new Size(75, 23);
            btnOkay.TabIndex = 3;
            btnOkay.Text = "Okay";
            btnOkay.UseVisualStyleBackColor = true;
            // 
            // VRBatch
            // 
            this.AcceptButton = btnOkay;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(202, 78);
            this.ControlBox = false;
            this.Controls.Add(btnOkay);
            this.Controls.Add(btnCancel);
            this.Controls.Add(this.listValue);
            this.Controls.Add(label1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VRBatch";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
