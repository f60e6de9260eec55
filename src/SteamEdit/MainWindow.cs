/*
 * Main editor window over SteamData.AppInfoData. It shows entries of the types enabled by the
 * filter buttons, sorted by their SortAs key, and writes each edit straight into the selected
 * entry: name, sort key, hidden and completed flags, controller support, VR, launch items and
 * revert. _entries holds the filtered, sorted entries, and appSelection.Items must stay in the
 * same order index for index, because ResortEntry moves items in both by position. On load the
 * flow is RefreshGameList, then SortEntries, then Setup. Setup fills the editors while
 * _isSettingUpEntry is raised, so the change handlers don't write those values back. The title
 * gains a " **" marker whenever SteamData reports unsaved changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SteamEdit.Data;

namespace SteamEdit
{
    internal partial class MainWindow : Form
    {
        /// <summary>
        /// Window title as set in the designer; the unsaved marker is appended to this value so it
        /// never stacks up.
        /// </summary>
        private string _originalTitle;
        /// <summary>
        /// Entries passing the current type filters and having a non-null Name, kept sorted by
        /// SortAs; rebuilt by RefreshGameList.
        /// </summary>
        private List<IAppInfoEntry> _entries;
        /// <summary>
        /// True only while the constructor sets the initial Checked states, so
        /// OnFilter_CheckedChanged does not refresh the list or save settings during construction.
        /// </summary>
        private bool _isSettingUpFilters = false;
        /// <summary>
        /// Maps each entry type to its filter button; the owner-drawn list reuses the button's
        /// image as the type icon.
        /// </summary>
        private Dictionary<AppInfoEntryType, CheckBox> _filterCheckboxes;
        /// <summary>
        /// Bit mask of the entry types shown; an entry is listed when its Type shares at least one
        /// bit with this value.
        /// </summary>
        private AppInfoEntryType _currentFilters;
        /// <summary>
        /// Raised by Setup while it loads the selected entry into the editors; every edit handler
        /// checks it and ignores the change events that loading fires.
        /// </summary>
        private bool _isSettingUpEntry = false;
        private Color _defaultNameColor;
        private Color _defaultSortAsColor;
        /// <summary>
        /// The bold and strikeout fonts are created in the constructor and disposed in Dispose; the
        /// default font belongs to the combo box and is not disposed here.
        /// </summary>
        private Font _defaultAppSelectionFont, _boldAppSelectionFont, _hiddenAppSelectionFont;
        /// <summary>
        /// Edit-control messages that set and read a text box's cue banner (placeholder text), for
        /// use with SendMessage below.
        /// </summary>
        private const int EM_SETCUEBANNER = 0x1501;
        private const int EM_GETCUEBANNER = 0x1502;

        #region Windows API
        /// <summary>
        /// Win32 SendMessage overload whose lParam is marshalled as a UTF-16 string, matching the
        /// cue-banner messages.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, [MarshalAs(UnmanagedType.LPWStr)]string lParam);
        #endregion

        public MainWindow()
        {
            // Must run first, because it creates the controls and wires their events that the rest
            // of the constructor uses.
            InitializeComponent();

            // The stored filter mask must be read before the checkboxes are set up, since each
            // checkbox takes its initial Checked state from it.
            _currentFilters = Common.Settings.Default.Filters;
            _filterCheckboxes = new Dictionary<AppInfoEntryType, CheckBox>();
            // InitializeComponent has already wired CheckedChanged, so setting Checked in
            // SetupFilterCheckbox would trigger a refresh before any data is loaded; this flag
            // suppresses that.
            _isSettingUpFilters = true;
            SetupFilterCheckbox(this.filterApplication, AppInfoEntryType.Application);
            SetupFilterCheckbox(this.filterConfig, AppInfoEntryType.Config);
            SetupFilterCheckbox(this.filterDemo, AppInfoEntryType.Demo);
            SetupFilterCheckbox(this.filterDlc, AppInfoEntryType.DLC);
            SetupFilterCheckbox(this.filterGame, AppInfoEntryType.Game);
            SetupFilterCheckbox(this.filterTool, AppInfoEntryType.Tool);
            SetupFilterCheckbox(this.filterUnknown, AppInfoEntryType.Unknown);
            SetupFilterCheckbox(this.filterVideo, AppInfoEntryType.Video);
            SetupFilterCheckbox(this.filterGuide, AppInfoEntryType.Guide);
            SetupFilterCheckbox(this.filterMusic, AppInfoEntryType.Music);
            SetupFilterCheckbox(this.filterBeta, AppInfoEntryType.Beta);
            _isSettingUpFilters = false;

            // The order of these items matters: the strings are the raw controller_support values
            // selected by Setup, and listVR index 0 means "restore VR" while index 1 means "remove
            // VR" in OnListVR_SelectedIndexChanged.
            listControllerSupport.Items.Add("none");
            listControllerSupport.Items.Add("partial");
            listControllerSupport.Items.Add("full");
            listVR.Items.Add("default");
            listVR.Items.Add("removed");
            Icon = Properties.Resources.logo;

            // The default colours are kept so Setup can switch the sort box between normal text
            // and gray, which marks an entry without its own SortAs.
            _defaultNameColor = textGameName.ForeColor;
            _defaultSortAsColor = textSortAs.ForeColor;

            _defaultAppSelectionFont = appSelection.Font;
            _boldAppSelectionFont = new Font(appSelection.Font, FontStyle.Bold);
            _hiddenAppSelectionFont = new Font(appSelection.Font, FontStyle.Strikeout);
            _originalTitle = Text;

            // Keeps the title marker in step with SteamData.NeedsSave for the life of the window.
            SteamData.OnNeedsSave += SteamData_OnNeedsSave;
        }

        /// <summary>
        /// Gives a filter button its starting state, a light green checked background, hover and
        /// press colours that match the checked state, the entry type in Tag for
        /// OnFilter_CheckedChanged, and a tooltip naming the type. Each type may be registered only
        /// once, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        private void SetupFilterCheckbox(CheckBox checkbox, AppInfoEntryType entryType)
        {
            checkbox.Checked = _currentFilters.HasFlag(entryType);
            checkbox.FlatAppearance.CheckedBackColor = Color.FromArgb(192, 255, 192);
            checkbox.FlatAppearance.MouseDownBackColor = checkbox.Checked ? checkbox.FlatAppearance.CheckedBackColor : checkbox.BackColor;
            checkbox.FlatAppearance.MouseOverBackColor = checkbox.Checked ? checkbox.FlatAppearance.CheckedBackColor : checkbox.BackColor;
            checkbox.Tag = entryType;
            toolTips.SetToolTip(checkbox, entryType.ToString());
            _filterCheckboxes.Add(entryType, checkbox);
        }

        private void SteamData_OnNeedsSave(object sender, EventArgs e)
        {
            // Called with null arguments from MainWindow_Load to set the title once at start; it
            // reads only SteamData.NeedsSave, never the arguments.
            Text = SteamData.NeedsSave ? (_originalTitle + " **") : _originalTitle;
        }

        /// <summary>
        /// Full resort of _entries by SortAs with the title comparer, then the combo box is rebuilt
        /// from it. The selection is captured first and reapplied afterwards, because Items.Clear
        /// drops it.
        /// </summary>
        private void SortEntries()
        {
            IAppInfoEntry selectedEntry = (IAppInfoEntry)appSelection.SelectedItem;
            _entries.Sort((IAppInfoEntry a, IAppInfoEntry b) => { return Common.StringTitleComparer.CompareStrings(a.SortAs, b.SortAs); });
            appSelection.BeginUpdate();
            appSelection.Items.Clear();
            appSelection.Items.AddRange(_entries.ToArray());
            appSelection.EndUpdate();
            appSelection.SelectedItem = selectedEntry;
            // When the previously selected entry is no longer listed, clearing the text keeps the
            // old name from lingering in the editable box.
            if (appSelection.SelectedItem == null)
            {
                appSelection.Text = "";
            }
        }

        /// <summary>
        /// Moves one entry to its sorted place after its SortAs changed, without rebuilding the
        /// whole list. It swaps the entry with a neighbour step by step, first toward the front and
        /// then toward the back, and then makes the same move in the combo box. Example: keys [A,
        /// C, D] with the entry at index 2 renamed to "B": B &lt; C swaps it to index 1, B &lt; A
        /// fails, so the item is removed at 2 and inserted at 1.
        /// </summary>
        private void ResortEntry(IAppInfoEntry entry)
        {
            IAppInfoEntry selectedEntry = (IAppInfoEntry)appSelection.SelectedItem;
            int oldPosition = _entries.IndexOf(entry), newPosition = oldPosition;

            // Only one of the two loops can move the entry, because the rest of the list is
            // already sorted; strict comparisons leave it in place among equal keys.
            while (newPosition > 0 && Common.StringTitleComparer.CompareStrings(entry.SortAs, _entries[newPosition - 1].SortAs) < 0)
            {
                _entries[newPosition] = _entries[newPosition - 1];
                _entries[newPosition - 1] = entry;
                newPosition--;
            }
            while (newPosition < _entries.Count - 1 && Common.StringTitleComparer.CompareStrings(entry.SortAs, _entries[newPosition + 1].SortAs) > 0)
            {
                _entries[newPosition] = _entries[newPosition + 1];
                _entries[newPosition + 1] = entry;
                newPosition++;
            }

            appSelection.BeginUpdate();
            // This relies on appSelection.Items matching _entries index for index, which
            // SortEntries sets up and every resort keeps.
            appSelection.Items.RemoveAt(oldPosition);
            appSelection.Items.Insert(newPosition, entry);
            appSelection.EndUpdate();
            appSelection.SelectedItem = selectedEntry;
        }

        /// <summary>
        /// True when the window's outer rectangle overlaps the working area of at least one screen.
        /// It is used after restoring saved geometry, because a monitor that has since been removed
        /// could otherwise leave the window unreachable.
        /// </summary>
        private bool IsOnScreen()
        {
            Rectangle formRect = new Rectangle(Left, Top, Width, Height);

            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.WorkingArea.IntersectsWith(formRect))
                {
                    return true;
                }
            }

            return false;
        }

        private void MainWindow_Load(object sender, EventArgs e)
        {
            // Restore window size/position
            Point originalLocation = Location;
            Point newLocation = Location;
            // int.MaxValue marks a coordinate that was never stored, so each axis falls back to
            // the designer default on its own.
            if (Common.Settings.Default.WindowLocationX != int.MaxValue)
            {
                newLocation.X = Common.Settings.Default.WindowLocationX;
            }
            if (Common.Settings.Default.WindowLocationY != int.MaxValue)
            {
                newLocation.Y = Common.Settings.Default.WindowLocationY;
            }
            Location = newLocation;
            // If the saved position puts the window off every screen, the default location is
            // restored; size is checked the same way afterwards.
            if (!IsOnScreen())
            {
                Location = originalLocation;
            }
            Size originalSize = Size;
            Size newSize = Size;
            if (Common.Settings.Default.WindowSizeX != int.MaxValue)
            {
                newSize.Width = Common.Settings.Default.WindowSizeX;
            }
            if (Common.Settings.Default.WindowSizeY != int.MaxValue)
            {
                newSize.Height = Common.Settings.Default.WindowSizeY;
            }
            Size = newSize;
            if (!IsOnScreen())
            {
                Size = originalSize;
            }

            // Called before RefreshGameList, so the title reflects the save state before the list
            // is filled.
            SteamData_OnNeedsSave(null, null);
            RefreshGameList();

            // Show release notes
            ReleaseNotesView ReleaseNotes = new ReleaseNotesView();
            // FillNotes gets the version whose notes were last shown; the window opens,
            // modelessly, and the new version is stored only when FillNotes returns true.
            if (ReleaseNotes.FillNotes(Common.Settings.Default.ShownVersion))
            {
                ReleaseNotes.Show(this);
                Common.Settings.Default.ShownVersion = ReleaseNotes.ShownVersion;
                Common.Settings.Default.Save();
            }
        }

        private void RefreshGameList()
        {
            object selectedItem = appSelection.SelectedItem;
            // An entry passes when its Type shares a bit with the filter mask; entries with a null
            // Name are left out. With no filter checked the list is empty.
            _entries = new List<IAppInfoEntry>(SteamData.AppInfoData.Entries.Where(ent => (ent.Type & _currentFilters) != AppInfoEntryType.None && ent.Name != null));
            // Batch controller editing acts on _entries, so it is disabled when the filter leaves
            // nothing to edit.
            btnControllerBatch.Enabled = _entries.Count > 0;
            SortEntries();
            // Keeps the previous selection if it survived the new filter; otherwise it picks the
            // first item, or index -1 when the list is empty.
            if (selectedItem != null && appSelection.Items.Contains(selectedItem))
            {
                appSelection.SelectedItem = selectedItem;
            }
            else
            {
                appSelection.SelectedIndex = appSelection.Items.Count > 0 ? 0 : -1;
            }
            // Setup runs explicitly, because the selection may not have changed and then no
            // SelectedIndexChanged event fires.
            Setup();
        }

        /// <summary>
        /// Bound to SelectedIndexChanged, SelectionChangeCommitted and TextUpdate, so typing in the
        /// box refreshes the editors too.
        /// </summary>
        private void OnAppSelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            Setup();
        }

        /// <summary>
        /// Enables the editors only when an entry is selected, then copies that entry's values into
        /// them while _isSettingUpEntry blocks the write-back handlers.
        /// </summary>
        private void Setup()
        {
            bool enabled = appSelection.SelectedItem != null;
            textGameName.Enabled = enabled;
            textSortAs.Enabled = enabled;
            checkHidden.Enabled = enabled;
            checkCompleted.Enabled = enabled;
            btnEditLaunch.Enabled = enabled;
            btnRevert.Enabled = enabled;

            listControllerSupport.Enabled = enabled;
            listVR.Enabled = enabled;

            if (enabled)
            {
                _isSettingUpEntry = true;
                IAppInfoEntry SelectedEntry = (IAppInfoEntry)appSelection.SelectedItem;
                if (SelectedEntry != null)
                {
                    textGameName.Text = SelectedEntry.Name;
                    textSortAs.Text = SelectedEntry.SortAs;
                    textSortAs.ForeColor = SelectedEntry.HasSortAs ? _defaultSortAsColor : Color.Gray;
                    checkHidden.Checked = SelectedEntry.IsHidden;
                    checkCompleted.Checked = SelectedEntry.IsCompleted;
                    // A missing controller_support property reads as "none", which selects the
                    // first list item.
                    listControllerSupport.SelectedItem = SelectedEntry.GetPropertyValue("none", "appinfo", "common", "controller_support");
                    // An entry without openvrsupport gets int.MaxValue back; the VR list is then
                    // disabled and cleared, since there is nothing to remove or restore.
                    if (SelectedEntry.GetPropertyValue(int.MaxValue, "appinfo", "common", "openvrsupport") == int.MaxValue)
                    {
                        listVR.Enabled = false;
                        listVR.SelectedItem = null;
                    }
                    else
                    {
                        // A saved base_openvrsupport means VR was removed earlier by this editor,
                        // so index 1 ("removed") is shown; otherwise index 0 ("default").
                        listVR.SelectedIndex = SelectedEntry.GetPropertyValue(int.MaxValue, "appinfo", "steam_edit", "base_openvrsupport") == int.MaxValue ? 0 : 1;
                    }
                }
                _isSettingUpEntry = false;
            }
        }

        /// <summary>
        /// Writes the typed name into the entry. The item is removed and reinserted in place so the
        /// combo box redraws its text.
        /// </summary>
        private void OnTextGameName_TextChanged(object sender, EventArgs e)
        {
            if (!_isSettingUpEntry)
            {
                IAppInfoEntry SelectedEntry = (IAppInfoEntry)appSelection.SelectedItem;
                if (textGameName.Text != SelectedEntry.Name)
                {
                    SelectedEntry.Name = textGameName.Text;
                    int position = appSelection.SelectedIndex;
                    appSelection.BeginUpdate();
                    appSelection.Items.RemoveAt(position);
                    appSelection.Items.Insert(position, SelectedEntry);
                    // Only entries without their own sort key are resorted here; for them the name
                    // change can move the sort position.
                    if (!SelectedEntry.HasSortAs)
                    {
                        ResortEntry(SelectedEntry);
                    }
                    // Reselects the entry, which may have moved, before the update batch ends.
                    appSelection.SelectedItem = SelectedEntry;
                    appSelection.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Every keystroke updates SortAs and moves the entry to its new sorted position.
        /// </summary>
        private void OnTextSortAs_TextChanged(object sender, EventArgs e)
        {
            if (!_isSettingUpEntry)
            {
                IAppInfoEntry SelectedEntry = (IAppInfoEntry)appSelection.SelectedItem;
                if (textSortAs.Text != SelectedEntry.SortAs)
                {
                    SelectedEntry.SortAs = textSortAs.Text;
                    ResortEntry(SelectedEntry);
                    appSelection.SelectedItem = SelectedEntry;
                }
            }
        }

        /// <summary>
        /// Save errors are shown in full to the user rather than being allowed to escape the click
        /// handler.
        /// </summary>
        private void OnBtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                SteamData.Save();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Save failed:\n" + ex.ToString());
            }
        }

        private void OnCheckHidden_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isSettingUpEntry)
            {
                IAppInfoEntry SelectedEntry = (IAppInfoEntry)appSelection.SelectedItem;
                SelectedEntry.IsHidden = checkHidden.Checked;
                // Repaints the list, so the hidden icon, gray text and strikeout font update at
                // once.
                appSelection.Invalidate();
            }
        }

        /// <summary>
        /// Owner-draws one list row. A type icon sits on the left when more than one type is shown,
        /// and up to three status icons sit on the right. Each icon is the row height minus 6 and
        /// has a slot of that size plus 6. With the 20-pixel item height that gives 14-pixel icons
        /// in 20-pixel slots: modified at the right edge minus 20, completed minus 40, hidden minus
        /// 60.
        /// </summary>
        private void OnAppSelection_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            IAppInfoEntry Entry = (IAppInfoEntry)appSelection.Items[e.Index];
            string value = Entry.ToString();
            Brush brush = Brushes.Black;
            Font font = _defaultAppSelectionFont;
            Rectangle rect = e.Bounds;
            int iconSize = e.Bounds.Height - 6;
            // x & (x - 1) clears the lowest set bit, so the result is nonzero only when two or
            // more filter bits are set. For 4, 4 & 3 = 0; for 6, 6 & 5 = 4. With a single type
            // shown, the type icon is omitted.
            if ((_currentFilters != AppInfoEntryType.None) && ((_currentFilters & (_currentFilters - 1)) != AppInfoEntryType.None))
            {
                // Looks up the image of the filter button for the entry's own type.
                e.Graphics.DrawImage(_filterCheckboxes[Entry.Type].Image, e.Bounds.X + 3, e.Bounds.Y + 3, e.Bounds.Height - 6, e.Bounds.Height - 6);
                rect.X += e.Bounds.Height;
                rect.Width -= e.Bounds.Height;
            }
            int rightEdge = rect.Width;
            if (Entry.IsModified)
            {
                e.Graphics.DrawImage(Properties.Resources.icon_modified, rect.X + rightEdge - (iconSize + 6), e.Bounds.Y + 3, iconSize, iconSize);
                // Each later check sets the text width from rightEdge again, so the last matching
                // icon decides how much room the text keeps.
                rect.Width = rightEdge - (iconSize + 6);
                font = _boldAppSelectionFont;
            }
            if (Entry.IsCompleted)
            {
                e.Graphics.DrawImage(Properties.Resources.icon_completed, rect.X + rightEdge - ((iconSize + 6) * 2), e.Bounds.Y + 3, iconSize, iconSize);
                rect.Width = rightEdge - ((iconSize + 6) * 2);
            }
            if (Entry.IsHidden)
            {
                e.Graphics.DrawImage(Properties.Resources.icon_hidden, rect.X + rightEdge - ((iconSize + 6) * 3), e.Bounds.Y + 3, iconSize, iconSize);
                rect.Width = rightEdge - ((iconSize + 6) * 3);
                // Hidden wins over modified for the font, because it is checked last: gray
                // strikeout text.
                brush = Brushes.Gray;
                font = _hiddenAppSelectionFont;
            }
            using (StringFormat sf = new StringFormat()
            {
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisWord
            })
            {
                SizeF size = e.Graphics.MeasureString(value, font);
                // Shrinks the rectangle equally top and bottom to the text height, centring the
                // text vertically in the row.
                rect.Inflate(0, -(int)((rect.Height - size.Height) / 2));
                e.Graphics.DrawString(value, font, brush, rect, sf);
            }
        }

        private void OnMainWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Window geometry is stored before the unsaved-changes prompt, so it is saved even if
            // closing is then cancelled.
            Common.Settings.Default.WindowLocationX = Location.X;
            Common.Settings.Default.WindowLocationY = Location.Y;
            Common.Settings.Default.WindowSizeX = Size.Width;
            Common.Settings.Default.WindowSizeY = Size.Height;
            Common.Settings.Default.Save();

            if (SteamData.NeedsSave)
            {
                // Yes saves and closes, No closes and discards the changes, and Cancel keeps the
                // window open.
                var dlgResult = MessageBox.Show("You have unsaved changes! Do you want to save before closing?", "Save First?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
                if (dlgResult == DialogResult.Yes)
                {
                    try
                    {
                        SteamData.Save();
                    }
                    catch (Exception ex)
                    {
                        // The window stays open, so the unsaved changes are not lost.
                        MessageBox.Show("Save failed:\n" + ex.ToString());
                        e.Cancel = true;
                    }
                }
                else if (dlgResult == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        private void OnBtnEditLaunch_Click(object sender, EventArgs e)
        {
            IAppInfoEntry CurrentEntry = (IAppInfoEntry)appSelection.SelectedItem;

            // The editor gets the current launch items, install path and name; the entry's
            // Launches is replaced only when the dialog returns OK.
            using (LaunchEditor Editor = new LaunchEditor(CurrentEntry.Launches.Items, CurrentEntry.InstallPath, CurrentEntry.Name))
            {
                if (Editor.ShowDialog(this) == DialogResult.OK)
                {
                    CurrentEntry.Launches = new LaunchTable(Editor.LaunchItems);
                }
            }
        }

        private void OnBtnSettings_Click(object sender, EventArgs e)
        {
            using (var dlg = new SettingsDlg())
            {
                // The dialog result is ignored: the settings are saved and the completed/hidden
                // switches are pushed into SteamData either way.
                dlg.ShowDialog(this);
            }
            Common.Settings.Default.Save();
            SteamData.UseCompleted = Common.Settings.Default.EnableCompleted;
            SteamData.UseHidden = Common.Settings.Default.EnableHidden;
        }

        private void OnCheckCompleted_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isSettingUpEntry)
            {
                IAppInfoEntry SelectedEntry = (IAppInfoEntry)appSelection.SelectedItem;
                SelectedEntry.IsCompleted = checkCompleted.Checked;
                appSelection.Invalidate();
            }
        }

        /// <summary>
        /// KeyPreview is on, so the form sees PageUp and PageDown before the focused control and
        /// moves the selection by a single entry. PageUp stops at 0, or at -1 when the list is
        /// empty; PageDown stops at the last index. Nothing happens while the drop-down is open, so
        /// it keeps its own paging.
        /// </summary>
        private void OnMainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            if (appSelection.DroppedDown)
            {
                return;
            }
            switch (e.KeyCode)
            {
                case Keys.PageUp:
                    appSelection.SelectedIndex = Math.Max(appSelection.SelectedIndex - 1, Math.Min(0, appSelection.Items.Count - 1));
                    e.Handled = true;
                    break;
                case Keys.PageDown:
                    appSelection.SelectedIndex = Math.Min(appSelection.SelectedIndex + 1, appSelection.Items.Count - 1);
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Also bound to the controller and VR lists. It suppresses the page keys there, so only
        /// the form-level handler acts on them.
        /// </summary>
        private void OnAppSelection_KeyDown(object sender, KeyEventArgs e)
        {
            if (appSelection.DroppedDown)
            {
                return;
            }
            switch (e.KeyCode)
            {
                case Keys.PageUp:
                case Keys.PageDown:
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    break;
            }
        }

        /// <summary>
        /// Reverting a modified entry needs its original data; without it, the same
        /// NotImplementedException path that RevertEntry may raise is used, and the user is offered
        /// removal of the entry instead.
        /// </summary>
        private void OnBtnRevert_Click(object sender, EventArgs e)
        {
            IAppInfoEntry selectedEntry = (IAppInfoEntry)appSelection.SelectedItem;
            try
            {
                if (selectedEntry.IsModified && selectedEntry.Modification.OriginalData == null)
                    throw new NotImplementedException();
                SteamData.AppInfoData.RevertEntry(selectedEntry);
                // Reverting can change SortAs, so the entry is moved back to its sorted place and
                // the editors are reloaded.
                ResortEntry(selectedEntry);
                appSelection.SelectedItem = selectedEntry;
                Setup();
            }
            catch (NotImplementedException)
            {
                if (MessageBox.Show(this, "Failed to revert '" + selectedEntry.ToString() + "'. Do you want to remove it from your local appinfo? This should cause Steam to refresh it on next launch.", "Failed to Revert", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    // After removal the entry is gone from AppInfoData, so the list is rebuilt
                    // from scratch rather than resorted.
                    SteamData.AppInfoData.RemoveEntry(selectedEntry);
                    RefreshGameList();
                }
            }
        }

        /// <summary>
        /// Changes the non-client hit test that Windows computed. The top edge acts as a caption
        /// for dragging, the bottom edge as a plain border that cannot be dragged, and the corners
        /// as side edges, so the window can only be resized horizontally.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            // If this is WM_NCHITTEST
            if (m.Msg == 0x0084)
            {
                try
                {
                    // Convert result to ht
                    HitTest ht = (HitTest)m.Result.ToInt32();

                    if (ht == HitTest.Top)
                    {
                        // Trick windows that this is HTCAPTION so that it allows dragging
                        m.Result = new IntPtr((int)HitTest.Caption);
                    }
                    if (ht == HitTest.Bottom)
                    {
                        // Trick windows that this is HTBORDER so that it blocks dragging
                        m.Result = new IntPtr((int)HitTest.Border);
                    }
                    // Disable sizing
                    if (ht == HitTest.TopLeft || ht == HitTest.BottomLeft)
                    {
                        m.Result = new IntPtr((int)HitTest.Left);
                    }
                    if (ht == HitTest.TopRight || ht == HitTest.BottomRight)
                    {
                        m.Result = new IntPtr((int)HitTest.Right);
                    }
                }
                catch (OverflowException)
                {
                    Common.Log.WriteLine("Unexpected return value from WM_NCHITTEST: {0}. Should have been able to fit Int32.", m.Result);
                }
            }
        }

        /// <summary>
        /// Cancelling stops WinForms from entering its help-cursor mode; the About dialog opens
        /// instead.
        /// </summary>
        private void OnMainWindow_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            // Cancel the event to prevent the help window from opening
            e.Cancel = true;
            // Open about window
            using (About AboutWindow = new About())
            {
                AboutWindow.ShowDialog(this);
            }
        }

        private void OnBtnSaveRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                SteamData.SaveAndRestartSteam(false);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Save failed:\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Keeps the hover and press colours in step with the checked state, so hovering doesn't
        /// hide whether a filter is on. Outside constructor setup it also updates the mask, saves
        /// it and refreshes the list.
        /// </summary>
        private void OnFilter_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkbox = (CheckBox)sender;
            checkbox.FlatAppearance.MouseDownBackColor = checkbox.Checked ? checkbox.FlatAppearance.CheckedBackColor : checkbox.BackColor;
            checkbox.FlatAppearance.MouseOverBackColor = checkbox.Checked ? checkbox.FlatAppearance.CheckedBackColor : checkbox.BackColor;
            if (!_isSettingUpFilters)
            {
                AppInfoEntryType entryType = (AppInfoEntryType)checkbox.Tag;
                if (checkbox.Checked)
                {
                    _currentFilters |= entryType;
                }
                else
                {
                    // Clears only this type's bit, leaving the other filters as they were.
                    _currentFilters &= ~entryType;
                }
                Common.Settings.Default.Filters = _currentFilters;
                Common.Settings.Default.Save();
                RefreshGameList();
            }
        }

        private void OnListControllerSupport_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isSettingUpEntry)
            {
                IAppInfoEntry CurrentEntry = (IAppInfoEntry)appSelection.SelectedItem;
                // Stores the chosen list string as the raw controller_support value.
                CurrentEntry.SetPropertyValue(PropertyType.String, (string)listControllerSupport.SelectedItem, "appinfo", "common", "controller_support");
            }
        }

        /// <summary>
        /// Replaces one controller_support value with another across every entry in the current
        /// filtered list. Entries without the property read as "none", so choosing "none" as the
        /// source also matches them.
        /// </summary>
        private void OnBtnControllerBatch_Click(object sender, EventArgs e)
        {
            using (ControllerBatch Batch = new ControllerBatch())
            {
                if (Batch.ShowDialog(this) == DialogResult.OK)
                {
                    string From = Batch.From;
                    string To = Batch.To;
                    IAppInfoEntry SelectedEntry = (IAppInfoEntry)appSelection.SelectedItem;
                    bool hasSelectedBeenModified = false;

                    foreach (IAppInfoEntry e2 in _entries)
                    {
                        if (e2.GetPropertyValue("none", "appinfo", "common", "controller_support") == From)
                        {
                            e2.SetPropertyValue(PropertyType.String, To, "appinfo", "common", "controller_support");
                            if (SelectedEntry == e2)
                            {
                                hasSelectedBeenModified = true;
                            }
                        }
                    }

                    // Editors are reloaded only if the selected entry was among those changed.
                    if (hasSelectedBeenModified)
                    {
                        Setup();
                    }
                }
            }
        }

        /// <summary>
        /// When VR is removed, the current openvrsupport value is kept under steam_edit before
        /// common is set to 0. Restoring copies it back and sets the kept value to int.MaxValue.
        /// Removing does nothing while a value is kept, and restoring does nothing when none is,
        /// so repeating either one changes nothing.
        /// </summary>
        private void SetEntryVR(IAppInfoEntry entry, bool remove)
        {
            if (remove)
            {
                int openVR = entry.GetPropertyValue(int.MaxValue, "appinfo", "common", "openvrsupport");
                // Example: openvrsupport 1 with nothing saved becomes base 1 and common 0;
                // restoring sets common back to 1 and base to int.MaxValue.
                if (openVR != int.MaxValue && entry.GetPropertyValue(int.MaxValue, "appinfo", "steam_edit", "base_openvrsupport") == int.MaxValue)
                {
                    entry.SetPropertyValue(PropertyType.Int32, openVR, "appinfo", "steam_edit", "base_openvrsupport");
                    entry.SetPropertyValue(PropertyType.Int32, 0, "appinfo", "common", "openvrsupport");
                }
            }
            else
            {
                int openVR = entry.GetPropertyValue(int.MaxValue, "appinfo", "steam_edit", "base_openvrsupport");
                if (openVR != int.MaxValue)
                {
                    entry.SetPropertyValue(PropertyType.Int32, openVR, "appinfo", "common", "openvrsupport");
                    entry.SetPropertyValue(PropertyType.Int32, int.MaxValue, "appinfo", "steam_edit", "base_openvrsupport");
                }
            }
        }

        private void OnListVR_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isSettingUpEntry)
            {
                IAppInfoEntry CurrentEntry = (IAppInfoEntry)appSelection.SelectedItem;
                // Index 0 ("default") restores VR; any other index removes it.
                SetEntryVR(CurrentEntry, listVR.SelectedIndex != 0);
            }
        }

        private void OnBtnVRBatch_Click(object sender, EventArgs e)
        {
            using (VRBatch Batch = new VRBatch())
            {
                if (Batch.ShowDialog(this) == DialogResult.OK)
                {
                    VRBatch.ValueTag value = Batch.Value;

                    // Applies to every currently listed entry; SetEntryVR skips entries with
                    // nothing to remove or restore.
                    foreach (IAppInfoEntry e2 in _entries)
                    {
                        SetEntryVR(e2, value == VRBatch.ValueTag.Remove);
                    }

                    Setup();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (_boldAppSelectionFont != null)
                {
                    _boldAppSelectionFont.Dispose();
                }
                if (_hiddenAppSelectionFont != null)
                {
                    _hiddenAppSelectionFont.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Values are the Win32 WM_NCHITTEST result codes, so a raw message result can be cast to
        /// this enum and back.
        /// </summary>
        private enum HitTest
        {
            Caption = 2,
            Transparent = -1,
            Nowhere = 0,
            Client = 1,
            Left = 10,
            Right = 11,
            Top = 12,
            TopLeft = 13,
            TopRight = 14,
            Bottom = 15,
            BottomLeft = 16,
            BottomRight = 17,
            Border = 18,
        }
    }
}
