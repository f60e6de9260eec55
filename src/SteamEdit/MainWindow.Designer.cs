using System;
using System.Drawing;
using System.Windows.Forms;

namespace SteamEdit
{
    partial class MainWindow
    {
        private System.ComponentModel.IContainer components;
        #region Controls
        private TextBox textGameName;
        private CheckBox checkHidden;
        private ComboBox appSelection;
        private CheckBox checkCompleted;
        private TextBox textSortAs;
        private Button btnEditLaunch;
        private Button btnRevert;
        private CheckBox filterGame;
        private CheckBox filterApplication;
        private CheckBox filterConfig;
        private CheckBox filterDemo;
        private CheckBox filterDlc;
        private CheckBox filterTool;
        private CheckBox filterVideo;
        private CheckBox filterBeta;
        private CheckBox filterUnknown;
        private ToolTip toolTips;
        private ComboBox listControllerSupport;
        private CheckBox filterGuide;
        private Button btnControllerBatch;
        private Button btnVRBatch;
        private ComboBox listVR;
        private CheckBox filterMusic;
        #endregion

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.filterGame = new System.Windows.Forms.CheckBox();
            this.filterApplication = new System.Windows.Forms.CheckBox();
            this.filterVideo = new System.Windows.Forms.CheckBox();
            this.filterMusic = new System.Windows.Forms.CheckBox();
            this.filterGuide = new System.Windows.Forms.CheckBox();
            this.filterDlc = new System.Windows.Forms.CheckBox();
            this.filterDemo = new System.Windows.Forms.CheckBox();
            this.filterTool = new System.Windows.Forms.CheckBox();
            this.filterConfig = new System.Windows.Forms.CheckBox();
            this.filterBeta = new System.Windows.Forms.CheckBox();
            this.filterUnknown = new System.Windows.Forms.CheckBox();
            this.btnEditLaunch = new System.Windows.Forms.Button();
            this.btnRevert = new System.Windows.Forms.Button();
            this.textSortAs = new System.Windows.Forms.TextBox();
            this.checkCompleted = new System.Windows.Forms.CheckBox();
            this.appSelection = new System.Windows.Forms.ComboBox();
            this.checkHidden = new System.Windows.Forms.CheckBox();
            this.textGameName = new System.Windows.Forms.TextBox();
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.btnControllerBatch = new System.Windows.Forms.Button();
            this.btnVRBatch = new System.Windows.Forms.Button();
            this.listControllerSupport = new System.Windows.Forms.ComboBox();
            this.listVR = new System.Windows.Forms.ComboBox();
            System.Windows.Forms.Button btnSave = new System.Windows.Forms.Button();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Button btnSaveRefresh = new System.Windows.Forms.Button();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
            System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            System.Windows.Forms.Button btnSettings = new System.Windows.Forms.Button();
            System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
            flowLayoutPanel3.SuspendLayout();
            flowLayoutPanel2.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            btnSave.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnSave.Location = new System.Drawing.Point(134, 3);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(75, 34);
            btnSave.TabIndex = 10;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += new System.EventHandler(this.OnBtnSave_Click);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(25, 73);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(44, 13);
            label2.TabIndex = 11;
            label2.Text = "Sort As:";
            // 
            // btnSaveRefresh
            // 
            btnSaveRefresh.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnSaveRefresh.Location = new System.Drawing.Point(44, 3);
            btnSaveRefresh.Name = "btnSaveRefresh";
            btnSaveRefresh.Size = new System.Drawing.Size(84, 34);
            btnSaveRefresh.TabIndex = 9;
            btnSaveRefresh.Text = "Save && Refresh Steam";
            btnSaveRefresh.UseVisualStyleBackColor = true;
            btnSaveRefresh.Click += new System.EventHandler(this.OnBtnSaveRefresh_Click);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(31, 47);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(38, 13);
            label1.TabIndex = 1;
            label1.Text = "Name:";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(12, 99);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(94, 13);
            label3.TabIndex = 21;
            label3.Text = "Controller Support:";
            // 
            // flowLayoutPanel3
            // 
            flowLayoutPanel3.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            flowLayoutPanel3.AutoSize = true;
            flowLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            flowLayoutPanel3.Controls.Add(this.filterGame);
            flowLayoutPanel3.Controls.Add(this.filterApplication);
            flowLayoutPanel3.Controls.Add(this.filterVideo);
            flowLayoutPanel3.Controls.Add(this.filterMusic);
            flowLayoutPanel3.Controls.Add(this.filterGuide);
            flowLayoutPanel3.Controls.Add(this.filterDlc);
            flowLayoutPanel3.Controls.Add(this.filterDemo);
            flowLayoutPanel3.Controls.Add(this.filterTool);
            flowLayoutPanel3.Controls.Add(this.filterConfig);
            flowLayoutPanel3.Controls.Add(this.filterBeta);
            flowLayoutPanel3.Controls.Add(this.filterUnknown);
            flowLayoutPanel3.Location = new System.Drawing.Point(375, 12);
            flowLayoutPanel3.Name = "flowLayoutPanel3";
            flowLayoutPanel3.Size = new System.Drawing.Size(286, 26);
            flowLayoutPanel3.TabIndex = 19;
            flowLayoutPanel3.WrapContents = false;
            // 
            // filterGame
            // 
            this.filterGame.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.filterGame.Appearance = System.Windows.Forms.Appearance.Button;
            this.filterGame.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.filterGame.Image = global::SteamEdit.Properties.Resources.filter_game;
            this.filterGame.Location = new System.Drawing.Point(0, 0);
            this.filterGame.Margin = new System.Windows.Forms.Padding(0);
            this.filterGame.Name = "filterGame";
            this.filterGame.Size = new System.Drawing.Size(26, 26);
            this.filterGame.TabIndex = 11;
            this.filterGame.UseVisualStyleBackColor = true;
            this.filterGame.CheckedChanged += new System.EventHandler(this.OnFilter_CheckedChanged);
            // 
            // filterApplication
            // 
            this.filterApplication.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.filterApplication.Appearance = System.Windows.Forms.Appearance.Button;
            this.filterApplication.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.filterApplication.Image = global::SteamEdit.Properties.Resources.filter_application;
            this.filterApplication.Location = new System.Drawing.Point(26, 0);
            this.filterApplication.Margin = new System.Windows.Forms.Padding(0);
            this.filterApplication.Name = "filterApplication";
            this.filterApplication.Size = new System.Drawing.Size(26, 26);
            this.filterApplication.TabIndex = 12;
            this.filterApplication.UseVisualStyleBackColor = true;
            this.filterApplication.CheckedChanged += new System.EventHandler(this.OnFilter_CheckedChanged);
            // 
            // filterVideo
            // 
            this.filterVideo.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.filterVideo.Appearance = System.Windows.Forms.Appearance.Button;
            this.filterVideo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.filterVideo.Image = global::SteamEdit.Properties.Resources.filter_video;
            this.filterVideo.Location = new System.Drawing.Point(52, 0);
            this.filterVideo.Margin = new System.Windows.Forms.Padding(0);
            this.filterVideo.Name = "filterVideo";
            this.filterVideo.Size = new System.Drawing.Size(26, 26);
            this.filterVideo.TabIndex = 13;
            this.filterVideo.UseVisualStyleBackColor = true;
            this.filterVideo.CheckedChanged += new System.EventHandler(this.OnFilter_CheckedChanged);
            // 
            // filterMusic
            // 
            this.filterMusic.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.filterMusic.Appearance = System.Windows.Forms.Appearance.Button;
            this.filterMusic.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.filterMusic.Image = global::SteamEdit.Properties.Resources.filter_music;
            this.filterMusic.Location = new System.Drawing.Point(78, 0);
            this.filterMusic.Margin = new System.Windows.Forms.Padding(0);
            this.filterMusic.Name = "filterMusic";
            this.filterMusic.Size = new System.Drawing.Size(26, 26);
            this.filterMusic.TabIndex = 14;
            this.filterMusic.UseVisualStyleBackColor = true;
            this.filterMusic.CheckedChanged += new System.EventHandler(this.OnFilter_CheckedChanged);
            // 
            // filterGuide
            // 
            this.filterGuide.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.filterGuide.Appearance = System.Windows.Forms.Appearance.Button;
            this.filterGuide.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.filterGuide.Image = global::SteamEdit.Properties.Resources.filter_guide;
            this.filterGuide.Location = new System.Drawing.Point(104, 0);
            this.filterGuide.Margin = new System.Windows.Forms.Padding(0);
            this.filterGuide.Name = "filterGuide";
            this.filterGuide.Size = new System.Drawing.Size(26, 26);
            this.filterGuide.TabIndex = 15;
            this.filterGuide.UseVisualStyleBackColor = true;
            this.filterGuide.CheckedChanged += new System.EventHandler(this.OnFilter_CheckedChanged);
            // 
            // filterDlc
            // 
            this.filterDlc.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.filterDlc.Appearance = System.Windows.Forms.Appearance.Button;
            this.filterDlc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.filterDlc.Image = global::SteamEdit.Properties.Resources.filter_dlc;
            this.filterDlc.Location = new System.Drawing.Point(130, 0);
            this.filterDlc.Margin = new System.Windows.Forms.Padding(0);
            this.filterDlc.Name = "filterDlc";
            this.filterDlc.Size = new System.Drawing.Size(26, 26);
            this.filterDlc.TabIndex = 16;
            this.filterDlc.UseVisualStyleBackColor = true;
            this.filterDlc.CheckedChanged += new System.EventHandler(this.OnFilter_CheckedChanged);
            // 
            // filterDemo
            // 
            this.filterDemo.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.filterDemo.Appearance = System.Windows.Forms.Appearance.Button;
            this.filterDemo.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.filterDemo.Image = global::SteamEdit.Properties.Resources.filter_demo;
            this.filterDemo.Location = new System.Drawing.Point(156, 0);
            this.filterDemo.Margin = new System.Windows.Forms.Padding(0);
            this.filterDemo.Name = "filterDemo";
            this.filterDemo.Size = new System.Drawing.Size(26, 26);
            this.filterDemo.TabIndex = 17;
            this.filterDemo.UseVisualStyleBackColor = true;
            this.filterDemo.CheckedChanged += new System.EventHandler(this.OnFilter_CheckedChanged);
            // 
            // filterTool
            // 
            this.filterTool.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.filterTool.Appearance = System.Windows.Forms.Appearance.Button;
            this.filterTool.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.filterTool.Image = global::SteamEdit.Properties.Resources.filter_tool;
            this.filterTool.Location = new System.Drawing.Point(182, 0);
            this.filterTool.Margin = new System.Windows.Forms.Padding(0);
            this.filterTool.Name = "filterTool";
            this.filterTool.Size = new System.Drawing.Size(26, 26);
            this.filterTool.TabIndex = 18;
            this.filterTool.UseVisualStyleBackColor = true;
            this.filterTool.CheckedChanged += new System.EventHandler(this.OnFilter_CheckedChanged);
            // 
            // filterConfig
            // 
            this.filterConfig.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.filterConfig.Appearance = System.Windows.Forms.Appearance.Button;
            this.filterConfig.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.filterConfig.Image = global::SteamEdit.Properties.Resources.filter_config;
            this.filterConfig.Location = new System.Drawing.Point(208, 0);
            this.filterConfig.Margin = new System.Windows.Forms.Padding(0);
            this.filterConfig.Name = "filterConfig";
            this.filterConfig.Size = new System.Drawing.Size(26, 26);
            this.filterConfig.TabIndex = 19;
            this.filterConfig.UseVisualStyleBackColor = true;
            this.filterConfig.CheckedChanged += new System.EventHandler(this.OnFilter_CheckedChanged);
            // 
            // filterBeta
            // 
            this.filterBeta.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.filterBeta.Appearance = System.Windows.Forms.Appearance.Button;
            this.filterBeta.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.filterBeta.Image = global::SteamEdit.Properties.Resources.filter_beta;
            this.filterBeta.Location = new System.Drawing.Point(234, 0);
            this.filterBeta.Margin = new System.Windows.Forms.Padding(0);
            this.filterBeta.Name = "filterBeta";
            this.filterBeta.Size = new System.Drawing.Size(26, 26);
            this.filterBeta.TabIndex = 19;
            this.filterBeta.UseVisualStyleBackColor = true;
            this.filterBeta.CheckedChanged += new System.EventHandler(this.OnFilter_CheckedChanged);
            // 
            // filterUnknown
            // 
            this.filterUnknown.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.filterUnknown.Appearance = System.Windows.Forms.Appearance.Button;
            this.filterUnknown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.filterUnknown.Image = global::SteamEdit.Properties.Resources.filter_unknown;
            this.filterUnknown.Location = new System.Drawing.Point(260, 0);
            this.filterUnknown.Margin = new System.Windows.Forms.Padding(0);
            this.filterUnknown.Name = "filterUnknown";
            this.filterUnknown.Size = new System.Drawing.Size(26, 26);
            this.filterUnknown.TabIndex = 20;
            this.filterUnknown.UseVisualStyleBackColor = true;
            this.filterUnknown.CheckedChanged += new System.EventHandler(this.OnFilter_CheckedChanged);
            // 
            // flowLayoutPanel2
            // 
            flowLayoutPanel2.AutoSize = true;
            flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            flowLayoutPanel2.Controls.Add(this.btnEditLaunch);
            flowLayoutPanel2.Controls.Add(this.btnRevert);
            flowLayoutPanel2.Location = new System.Drawing.Point(11, 122);
            flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(2);
            flowLayoutPanel2.Name = "flowLayoutPanel2";
            flowLayoutPanel2.Size = new System.Drawing.Size(195, 40);
            flowLayoutPanel2.TabIndex = 7;
            flowLayoutPanel2.WrapContents = false;
            // 
            // btnEditLaunch
            // 
            this.btnEditLaunch.Location = new System.Drawing.Point(3, 3);
            this.btnEditLaunch.Name = "btnEditLaunch";
            this.btnEditLaunch.Size = new System.Drawing.Size(75, 34);
            this.btnEditLaunch.TabIndex = 6;
            this.btnEditLaunch.Text = "Edit Launch";
            this.btnEditLaunch.UseVisualStyleBackColor = true;
            this.btnEditLaunch.Click += new System.EventHandler(this.OnBtnEditLaunch_Click);
            // 
            // btnRevert
            // 
            this.btnRevert.Location = new System.Drawing.Point(84, 3);
            this.btnRevert.Name = "btnRevert";
            this.btnRevert.Size = new System.Drawing.Size(108, 34);
            this.btnRevert.TabIndex = 7;
            this.btnRevert.Text = "Revert Game";
            this.btnRevert.UseVisualStyleBackColor = true;
            this.btnRevert.Click += new System.EventHandler(this.OnBtnRevert_Click);
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            flowLayoutPanel1.Controls.Add(btnSave);
            flowLayoutPanel1.Controls.Add(btnSaveRefresh);
            flowLayoutPanel1.Controls.Add(btnSettings);
            flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            flowLayoutPanel1.Location = new System.Drawing.Point(450, 122);
            flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(2);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(212, 40);
            flowLayoutPanel1.TabIndex = 9;
            // 
            // btnSettings
            // 
            btnSettings.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnSettings.Image = global::SteamEdit.Properties.Resources.base_cog_32;
            btnSettings.Location = new System.Drawing.Point(3, 3);
            btnSettings.Name = "btnSettings";
            btnSettings.Size = new System.Drawing.Size(35, 34);
            btnSettings.TabIndex = 8;
            btnSettings.UseVisualStyleBackColor = true;
            btnSettings.Click += new System.EventHandler(this.OnBtnSettings_Click);
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(274, 99);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(70, 13);
            label4.TabIndex = 24;
            label4.Text = "VR Category:";
            // 
            // textSortAs
            // 
            this.textSortAs.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.textSortAs.Location = new System.Drawing.Point(75, 70);
            this.textSortAs.Name = "textSortAs";
            this.textSortAs.Size = new System.Drawing.Size(586, 20);
            this.textSortAs.TabIndex = 2;
            this.textSortAs.TextChanged += new System.EventHandler(this.OnTextSortAs_TextChanged);
            // 
            // checkCompleted
            // 
            this.checkCompleted.AutoSize = true;
            this.checkCompleted.Location = new System.Drawing.Point(584, 98);
            this.checkCompleted.Name = "checkCompleted";
            this.checkCompleted.Size = new System.Drawing.Size(76, 17);
            this.checkCompleted.TabIndex = 5;
            this.checkCompleted.Text = "Completed";
            this.checkCompleted.UseVisualStyleBackColor = true;
            this.checkCompleted.CheckedChanged += new System.EventHandler(this.OnCheckCompleted_CheckedChanged);
            // 
            // appSelection
            // 
            this.appSelection.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.appSelection.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.appSelection.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.appSelection.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.appSelection.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.appSelection.ItemHeight = 20;
            this.appSelection.Location = new System.Drawing.Point(12, 12);
            this.appSelection.MaxDropDownItems = 16;
            this.appSelection.Name = "appSelection";
            this.appSelection.Size = new System.Drawing.Size(357, 26);
            this.appSelection.TabIndex = 0;
            this.appSelection.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.OnAppSelection_DrawItem);
            this.appSelection.SelectedIndexChanged += new System.EventHandler(this.OnAppSelection_SelectedIndexChanged);
            this.appSelection.SelectionChangeCommitted += new System.EventHandler(this.OnAppSelection_SelectedIndexChanged);
            this.appSelection.TextUpdate += new System.EventHandler(this.OnAppSelection_SelectedIndexChanged);
            this.appSelection.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnAppSelection_KeyDown);
            // 
            // checkHidden
            // 
            this.checkHidden.AutoSize = true;
            this.checkHidden.Location = new System.Drawing.Point(518, 98);
            this.checkHidden.Name = "checkHidden";
            this.checkHidden.Size = new System.Drawing.Size(60, 17);
            this.checkHidden.TabIndex = 4;
            this.checkHidden.Text = "Hidden";
            this.checkHidden.UseVisualStyleBackColor = true;
            this.checkHidden.CheckedChanged += new System.EventHandler(this.OnCheckHidden_CheckedChanged);
            // 
            // textGameName
            // 
            this.textGameName.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
            this.textGameName.Location = new System.Drawing.Point(75, 44);
            this.textGameName.Name = "textGameName";
            this.textGameName.Size = new System.Drawing.Size(586, 20);
            this.textGameName.TabIndex = 1;
            this.textGameName.TextChanged += new System.EventHandler(this.OnTextGameName_TextChanged);
            // 
            // btnControllerBatch
            // 
            this.btnControllerBatch.Location = new System.Drawing.Point(239, 94);
            this.btnControllerBatch.Name = "btnControllerBatch";
            this.btnControllerBatch.Size = new System.Drawing.Size(29, 23);
            this.btnControllerBatch.TabIndex = 22;
            this.btnControllerBatch.Text = "...";
            this.toolTips.SetToolTip(this.btnControllerBatch, "Batch controller support");
            this.btnControllerBatch.UseVisualStyleBackColor = true;
            this.btnControllerBatch.Click += new System.EventHandler(this.OnBtnControllerBatch_Click);
            // 
            // btnVRBatch
            // 
            this.btnVRBatch.Location = new System.Drawing.Point(427, 94);
            this.btnVRBatch.Name = "btnVRBatch";
            this.btnVRBatch.Size = new System.Drawing.Size(29, 23);
            this.btnVRBatch.TabIndex = 25;
            this.btnVRBatch.Text = "...";
            this.toolTips.SetToolTip(this.btnVRBatch, "Batch VR");
            this.btnVRBatch.UseVisualStyleBackColor = true;
            this.btnVRBatch.Click += new System.EventHandler(this.OnBtnVRBatch_Click);
            // 
            // listControllerSupport
            // 
            this.listControllerSupport.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.listControllerSupport.FormattingEnabled = true;
            this.listControllerSupport.Location = new System.Drawing.Point(112, 96);
            this.listControllerSupport.Name = "listControllerSupport";
            this.listControllerSupport.Size = new System.Drawing.Size(121, 21);
            this.listControllerSupport.TabIndex = 3;
            this.listControllerSupport.SelectedIndexChanged += new System.EventHandler(this.OnListControllerSupport_SelectedIndexChanged);
            this.listControllerSupport.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnAppSelection_KeyDown);
            // 
            // listVR
            // 
            this.listVR.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.listVR.FormattingEnabled = true;
            this.listVR.Location = new System.Drawing.Point(350, 96);
            this.listVR.Name = "listVR";
            this.listVR.Size = new System.Drawing.Size(71, 21);
            this.listVR.TabIndex = 23;
            this.listVR.SelectedIndexChanged += new System.EventHandler(this.OnListVR_SelectedIndexChanged);
            this.listVR.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnAppSelection_KeyDown);
            // 
            // MainWindow
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(673, 171);
            this.Controls.Add(this.btnVRBatch);
            this.Controls.Add(this.listVR);
            this.Controls.Add(label4);
            this.Controls.Add(this.btnControllerBatch);
            this.Controls.Add(flowLayoutPanel3);
            this.Controls.Add(this.appSelection);
            this.Controls.Add(this.listControllerSupport);
            this.Controls.Add(this.textSortAs);
            this.Controls.Add(this.textGameName);
            this.Controls.Add(label3);
            this.Controls.Add(label1);
            this.Controls.Add(label2);
            this.Controls.Add(flowLayoutPanel2);
            this.Controls.Add(flowLayoutPanel1);
            this.Controls.Add(this.checkHidden);
            this.Controls.Add(this.checkCompleted);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainWindow";
            this.Text = "Steam Editor";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.OnMainWindow_HelpButtonClicked);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnMainWindow_FormClosing);
            this.Load += new System.EventHandler(this.MainWindow_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnMainWindow_KeyDown);
            flowLayoutPanel3.ResumeLayout(false);
            flowLayoutPanel2.ResumeLayout(false);
            flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
