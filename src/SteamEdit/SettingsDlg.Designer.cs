using System.ComponentModel;
using System.Windows.Forms;
namespace SteamEdit
{
    partial class SettingsDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.checkEnableCompleted = new System.Windows.Forms.CheckBox();
            this.checkEnabledHidden = new System.Windows.Forms.CheckBox();
            this.checkEnableAutoUpdate = new System.Windows.Forms.CheckBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.Button btnOK = new System.Windows.Forms.Button();
            flowLayoutPanel1.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.Controls.Add(this.checkEnableCompleted);
            flowLayoutPanel1.Controls.Add(this.checkEnabledHidden);
            flowLayoutPanel1.Controls.Add(this.checkEnableAutoUpdate);
            flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            flowLayoutPanel1.Location = new System.Drawing.Point(17, 4);
            flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(4);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(134, 87);
            flowLayoutPanel1.TabIndex = 6;
            flowLayoutPanel1.WrapContents = false;
            // 
            // checkEnableCompleted
            // 
            this.checkEnableCompleted.AutoSize = true;
            this.checkEnableCompleted.Location = new System.Drawing.Point(6, 6);
            this.checkEnableCompleted.Margin = new System.Windows.Forms.Padding(6);
            this.checkEnableCompleted.Name = "checkEnableCompleted";
            this.checkEnableCompleted.Size = new System.Drawing.Size(122, 17);
            this.checkEnableCompleted.TabIndex = 0;
            this.checkEnableCompleted.Text = "Enable \"Completed\"";
            this.toolTip.SetToolTip(this.checkEnableCompleted, "Append symbol on completed games");
            this.checkEnableCompleted.UseVisualStyleBackColor = true;
            // 
            // checkEnabledHidden
            // 
            this.checkEnabledHidden.AutoSize = true;
            this.checkEnabledHidden.Location = new System.Drawing.Point(6, 35);
            this.checkEnabledHidden.Margin = new System.Windows.Forms.Padding(6);
            this.checkEnabledHidden.Name = "checkEnabledHidden";
            this.checkEnabledHidden.Size = new System.Drawing.Size(106, 17);
            this.checkEnabledHidden.TabIndex = 1;
            this.checkEnabledHidden.Text = "Enable \"Hidden\"";
            this.checkEnabledHidden.UseVisualStyleBackColor = true;
            // 
            // checkEnableAutoUpdate
            // 
            this.checkEnableAutoUpdate.AutoSize = true;
            this.checkEnableAutoUpdate.Location = new System.Drawing.Point(6, 64);
            this.checkEnableAutoUpdate.Margin = new System.Windows.Forms.Padding(6);
            this.checkEnableAutoUpdate.Name = "checkEnableAutoUpdate";
            this.checkEnableAutoUpdate.Size = new System.Drawing.Size(86, 17);
            this.checkEnableAutoUpdate.TabIndex = 2;
            this.checkEnableAutoUpdate.Text = "Auto-Update";
            this.checkEnableAutoUpdate.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 0, 0);
            tableLayoutPanel1.Controls.Add(btnOK, 0, 1);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(168, 142);
            tableLayoutPanel1.TabIndex = 5;
            // 
            // btnOK
            // 
            btnOK.Anchor = System.Windows.Forms.AnchorStyles.Top;
            btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(40, 101);
            btnOK.Margin = new System.Windows.Forms.Padding(6);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(88, 30);
            btnOK.TabIndex = 3;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            // 
            // SettingsDlg
            // 
            this.AcceptButton = btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ControlBox = false;
            this.Controls.Add(tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Settings";
            this.ClientSize = new System.Drawing.Size(168, 142);
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(SettingsDlg_FormClosing);
            this.Load += new System.EventHandler(this.Settings_Load);
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private CheckBox checkEnableCompleted;
        private ToolTip toolTip;
        private CheckBox checkEnabledHidden;
        private CheckBox checkEnableAutoUpdate;
    }
}
