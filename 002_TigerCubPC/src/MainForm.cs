using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TigerCub;
using TechSupport;
using Configuration;
using Language;
using TigerCubPC.Properties;

namespace TigerCubPC
{
    public partial class MainForm : UsbAwareForm
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(MainForm));

        private delegate void HandleCubEventDelegate(CubEventArgs args);

        private const int navigation_items = 10;

        private HistoryGrid _historyGrid;
        private CtlPreferences _preferences;
        private DockGrid _dockGrid;
        private ctlDatalog _datalog;
        private MyToolTip _tooltip;
        private Stack<NavigationData> _navigation_back;
        private Stack<NavigationData> _navigation_forward;

        public MainForm()
        {
            InitializeComponent();

            _tooltip = new MyToolTip();
            _tooltip.Font = Font;

            _navigation_back = new Stack<NavigationData>(navigation_items);
            _navigation_forward = new Stack<NavigationData>(navigation_items);

            // Create other forms

            log.Debug("Loading HistoryGrid control");

            _historyGrid = new HistoryGrid();
            _historyGrid.Font = Font;
            _historyGrid.Dock = DockStyle.Fill;
            _historyGrid.Location = new System.Drawing.Point(0, 85);
            _historyGrid.Name = "historyGrid1";
            _historyGrid.Size = new System.Drawing.Size(902, 592);
            _historyGrid.TabIndex = 0;
            // panel1 is removed and added again after each Fill control so that it stays last in
            // the collection. Because docking goes in reverse collection order, the Top panel
            // claims its strip first and the Fill control takes the space below it. The same step
            // repeats for each control below.
            Controls.Remove(panel1);
            Controls.Add(_historyGrid);
            Controls.Add(panel1);

            log.Debug("Loading Preferences control");

            _preferences = new CtlPreferences();
            _preferences.Dock = DockStyle.Fill;
            _preferences.Location = new System.Drawing.Point(0, 85);
            _preferences.Name = "preferences";
            _preferences.Size = new System.Drawing.Size(902, 592);
            _preferences.TabIndex = 0;
            Controls.Remove(panel1);
            Controls.Add(_preferences);
            Controls.Add(panel1);

            log.Debug("Loading DockGrid control");

            _dockGrid = new DockGrid();
            _dockGrid.Font = Font;
            _dockGrid.Dock = DockStyle.Fill;
            _dockGrid.Location = new System.Drawing.Point(0, 85);
            _dockGrid.Name = "dockGrid1";
            _dockGrid.Size = new System.Drawing.Size(902, 592);
            _dockGrid.TabIndex = 0;
            Controls.Remove(panel1);
            Controls.Add(_dockGrid);
            Controls.Add(panel1);

            log.Debug("Loading Datalog control");

            _datalog = new ctlDatalog();
            _datalog.Dock = DockStyle.Fill;
            _datalog.Location = new System.Drawing.Point(0, 85);
            _datalog.Name = "datalog";
            _datalog.Size = new System.Drawing.Size(902, 592);
            _datalog.TabIndex = 0;
            _datalog.Visible = false;
            Controls.Remove(panel1);
            Controls.Add(_datalog);
            Controls.Add(panel1);

            // This pushes the first back-stack entry, so the grid becomes the base view that Back
            // can never pop.
            ShowGrid(false);

            cubGrid1.Font = Font;

            cubGrid1.ConfigButtonEvent += new CubGrid.ConfigButtonEventHandler(cubGrid1_ConfigButtonEvent);
            cubGrid1.HistoryButtonEvent += new CubGrid.ConfigButtonEventHandler(cubGrid1_HistoryButtonEvent);
            cubGrid1.LogButtonEvent += new CubGrid.LogButtonEventHandler(cubGrid1_LogButtonEvent);

            ctlCubConfig1.CloseButtonEvent += new CtlCubConfig.CloseButtonEventHandler(ctlCubConfig1_CloseButtonEvent);

            FormClosed += new FormClosedEventHandler(MainForm_FormClosed);
            FormClosing += new FormClosingEventHandler(MainForm_FormClosing);

            ctlSupport1.Closed += new ctlSupport.ClosedEventHandler(ctlSupport1_Closed);

            _historyGrid.LogButtonEvent += new HistoryGrid.LogButtonEventHandler(_historyGrid_LogButtonEvent);

            Load += new EventHandler(MainForm_Load);

            // Back and Forward stay disabled until the stacks hold enough entries. Only the code
            // above sets them after this point.
            toolStripButtonHistory.Enabled = false;
            toolStripButtonForward.Enabled = false;

            toolStripButtonHistory.ToolTipText = Language.Language.History;
            toolStripButtonHistory.MouseEnter += new EventHandler(toolStripButton_MouseEnter);
            toolStripButtonHistory.MouseLeave += new EventHandler(toolStripButton_MouseLeave);

            toolStripButtonHelp.ToolTipText = Language.Language.Help;
            toolStripButtonHelp.MouseEnter += new EventHandler(toolStripButton_MouseEnter);
            toolStripButtonHelp.MouseLeave += new EventHandler(toolStripButton_MouseLeave);

            toolStripButtonExit.ToolTipText = Language.Language.Exit;
            toolStripButtonExit.MouseEnter += new EventHandler(toolStripButton_MouseEnter);
            toolStripButtonExit.MouseLeave += new EventHandler(toolStripButton_MouseLeave);

            toolStripButtonDock.ToolTipText = Language.Language.Dock;
            toolStripButtonDock.MouseEnter += new EventHandler(toolStripButton_MouseEnter);
            toolStripButtonDock.MouseLeave += new EventHandler(toolStripButton_MouseLeave);

            toolStripButtonPreferences.ToolTipText = Language.Language.Preferences;
            toolStripButtonPreferences.MouseEnter += new EventHandler(toolStripButton_MouseEnter);
            toolStripButtonPreferences.MouseLeave += new EventHandler(toolStripButton_MouseLeave);

            toolStripButtonTable.ToolTipText = Language.Language.Cubs;
            toolStripButtonTable.MouseEnter += new EventHandler(toolStripButton_MouseEnter);
            toolStripButtonTable.MouseLeave += new EventHandler(toolStripButton_MouseLeave);
        }

        private void toolStripButton_MouseLeave(object sender, EventArgs e)
        {
            ToolStripButton button = sender as ToolStripButton;

            if (button != null)
            {
                _tooltip.Hide(button.Owner);
            }
        }

        private void toolStripButton_MouseEnter(object sender, EventArgs e)
        {
            ToolStripButton button = sender as ToolStripButton;

            if (button != null)
            {
                // The tooltip is anchored to the tool strip, horizontally at the middle of the
                // button and vertically at its bottom edge. For example, a 54-pixel button at Left
                // 108 places it at (135, 54).
                _tooltip.Show(button.ToolTipText, button.Owner, new System.Drawing.Point(button.Bounds.Left + (button.Size.Width / 2), button.Height));
            }
        }

        private void MainForm_CubEvent(CubEventArgs args)
        {
            HandleCubEvent(args);
        }

        #region Event Handling
        private void HandleCubEvent(CubEventArgs args)
        {
            // Cub events can arrive on a thread other than the UI thread. Invoke runs this method
            // again on the UI thread and waits for it before the event source continues.
            if (InvokeRequired == true)
            {
                HandleCubEventDelegate hced = new HandleCubEventDelegate(HandleCubEvent);

                Invoke(hced, new object[] { args });
            }
            else
            {
                switch (args.TheAction)
                {
                    case CubEventArgs.Action.Found:

                        // The view switches to the grid on a found cub only when both the
                        // preference and the IonFocus licence feature are on.
                        if (Preferences.GetBool(Preferences.DoT90Test, false) == true && SoftwareLicence.Instance.FeatureEnabled(SoftwareLicence.FeatureId.IonFocus) == true)
                        {
                            ShowGrid(false);
                        }

                        break;
                }
            }
        }
        #endregion

        #region Event Handling

        private void _historyGrid_LogButtonEvent(Cub cub, DatalogRun run)
        {
            ShowDatalog(cub, run, false);
        }

        private void cubGrid1_LogButtonEvent(Cub cub, DatalogRun run)
        {
            ShowDatalog(cub, run, false);
        }

        #endregion 

        #region Event Handling
        private void MainForm_Load(object sender, EventArgs e)
        {
            // Initialise Docks after creation so they can call out UI
            _dockGrid.Initialise();

            cubGrid1.Initialise();

            // Note: This will come EARLY in the logging...
            // The first time I want to access CubManager
            log.Debug("Loading CubManager");

            // Any call on Instance works here. The call only forces the manager to be created at
            // this point, so its start-up logging comes at a known place.
            DockingStationManager.Instance.ToString();

            // Attach to manager after all the controls are created
            // Some cubs might exist and an event generated to tell the controls
            Cubs.Get().CubEvent += MainForm_CubEvent;
            DockingStationManager.Instance.EnableDock();
        }
        
        private void cubGrid1_HistoryButtonEvent(Cub cub)
        {
            ShowHistory(cub, false);
        }

        private void ctlSupport1_Closed(object sender)
        {
            // The support form is shown without HideAll, so the view that was open beneath it
            // still has Visible set. That flag chooses which view to restore. This path pushes a
            // navigation entry.
            ctlSupport1.Visible = false;

            if (ctlHelp1.Visible == true)
                ShowHelp(false);
            else if (cubGrid1.Visible == true)
                ShowGrid(false);
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing the main form ends the whole application, including any other open forms.
            Application.Exit();
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Docking stations are cleared while the form is still closing, before FormClosed
            // calls Application.Exit.
            DockingStationManager.Instance.Clear();
        }

        private void ctlCubConfig1_CloseButtonEvent()
        {
            ShowGrid(false);
        }

        private void cubGrid1_ConfigButtonEvent(Cub cub)
        {
            ShowConfig(cub, false);
        }
        #endregion

        private void ShowConfig(Cub cub, bool nonav)
        {
            if(nonav == false)
            {
                // The cub is stored with the entry so that Back and Forward can reopen the same
                // cub's configuration.
                NavigationData data = new NavigationData(NavigationType.Config, new object[] { cub });
                PushNavigation(data);
            }

            // Every other view is hidden and its tool button unchecked, as Back or Forward may
            // reopen the configuration from any view.
            HideAll();
            ctlCubConfig1.SetCub(cub);
            ctlCubConfig1.Visible = true;
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowHelp(false);
        }

        private void supportRequestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The address comes from the options ini file. The literal is used only when the Help
            // section has no SupportEmail key.
            string SupportEmail = IniFile.IniReadString(Folders.OptionsIniFile, "Help", "SupportEmail", "technical.support@vendor.example");

            ctlSupport1.SendTo = SupportEmail;

            // The form is cleared on every open, so text from a previous request is never shown
            // again.
            ctlSupport1.ClearForm();

            ctlSupport1.Visible = true;

            ctlSupport1.BringToFront();

        }

        private void toolStripButtonHelp_Click(object sender, EventArgs e)
        {
            ShowHelp(false);
        }

        private void toolStripButtonTable_Click(object sender, EventArgs e)
        {
            ShowGrid(false);
        }

        /// <summary>
        /// Hide all the control
        /// </summary>
        private void HideAll()
        {
            _dockGrid.Visible = false;
            _preferences.Visible = false;
            _historyGrid.Visible = false;
            ctlCubConfig1.Visible = false;
            cubGrid1.Visible = false;
            ctlSupport1.Visible = false;
            ctlHelp1.Visible = false;
            _datalog.Visible = false;

            toolStripButtonHistory.Checked = false;
            toolStripButtonTable.Checked = false;
            toolStripButtonHelp.Checked = false;
            toolStripButtonPreferences.Checked = false;
            toolStripButtonDock.Checked = false;
        }
        /// <summary>
        /// Show help
        /// </summary>
        /// <param name="nonav"></param>
        private void ShowHelp(bool nonav)
        {
            if (nonav == false)
            {
                NavigationData data = new NavigationData(NavigationType.Help, null);
                PushNavigation(data);
            }

            HideAll();

            // Regenerate in case translation
            ctlHelp1.ShowHelp();

            // BringToFront keeps help above the other Fill controls that share the same area.
            ctlHelp1.Visible = true;
            ctlHelp1.BringToFront();
            toolStripButtonHelp.Checked = true;
        }
        /// <summary>
        /// Show datalog control
        /// </summary>
        /// <param name="cub"></param>
        /// <param name="run"></param>
        /// <param name="nonav"></param>
        private void ShowDatalog(Cub cub, DatalogRun run, bool nonav)
        {
            if (nonav == false)
            {
                NavigationData data = new NavigationData(NavigationType.Datalog, new object[] { cub, run });
                PushNavigation(data);
            }

            // The log is loaded before the other views are hidden. If SetLog fails, the previous
            // view stays visible.
            _datalog.SetLog(cub, run);

            HideAll();

            _datalog.Visible = true;
        }
        /// <summary>
        /// Show history
        /// </summary>
        /// <param name="cub"></param>
        /// <param name="nonav"></param>
        private void ShowHistory(Cub cub, bool nonav)
        {
            if (nonav == false)
            {
                NavigationData data = new NavigationData(NavigationType.History, new object[] { cub });
                PushNavigation(data);
            }

            // This cursor is only a hint while SetCub loads. If SetCub throws, the cursor is not
            // restored here.
            Cursor.Current = Cursors.WaitCursor;

            _historyGrid.SetCub(cub);

            HideAll();

            toolStripButtonHistory.Checked = true;
            _historyGrid.Visible = true;

            Cursor.Current = Cursors.Arrow;
        }
        /// <summary>
        /// Show main grid
        /// </summary>
        /// <param name="nonav"></param>
        private void ShowGrid(bool nonav)
        {
            if (nonav == false)
            {
                NavigationData data = new NavigationData(NavigationType.CubGrid, null);
                PushNavigation(data);
            }

            HideAll();

            cubGrid1.Visible = true;

            toolStripButtonTable.Checked = true;
        }
        /// <summary>
        /// Show preferences
        /// </summary>
        /// <param name="nonav"></param>
		private void ShowPreferences(bool nonav)
        {
            if (nonav == false)
            {
                NavigationData data = new NavigationData(NavigationType.Preferences, null);
                PushNavigation(data);
            }

            HideAll();

            // Preferences are reloaded every time the view is shown, including through Back and
            // Forward.
            _preferences.Initialise();
            _preferences.Visible = true;
            toolStripButtonPreferences.Checked = true;
        }
        /// <summary>
        /// Show dock grid
        /// </summary>
        /// <param name="nonav"></param>
        private void ShowDockGrid(bool nonav)
        {
            if (nonav == false)
            {
                NavigationData data = new NavigationData(NavigationType.DockGrid, null);
                PushNavigation(data);
            }

            HideAll();

            toolStripButtonDock.Checked = true;
            _dockGrid.Visible = true;
        }


        private void toolStripButtonExit_Click(object sender, EventArgs e)
        {
            if (CubMessageBox.Show(Language.Language.ConfirmExit, Language.Language.Exit, MessageBoxButtons.YesNo) == DialogResult.Yes)
            { 
                Application.Exit();
            }
        }

        private void toolStripButtonPreferences_Click(object sender, EventArgs e)
        {
            ShowPreferences(false);
        }

        private void toolStripButtonDock_Click(object sender, EventArgs e)
        {
            ShowDockGrid(false);
        }
        /// <summary>
        /// Backward navigation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButtonHistory_Click(object sender, EventArgs e)
        {
            // Don't forget, the stack is showing where you WANT to go next
            // So, knowing you are on an item, you must remove that
            if (_navigation_back.Count > 1)
            {
                NavigationData current = _navigation_back.Pop();

                _navigation_forward.Push(current);
            }

            if (_navigation_back.Count > 0)
            {
                NavigationData previous = _navigation_back.Peek();

                NavigateTo(previous);
            }

            // Both buttons are recalculated from the stack counts. Back is disabled when only the
            // current view is left.
            toolStripButtonHistory.Enabled = _navigation_back.Count > 1;
            toolStripButtonForward.Enabled = _navigation_forward.Count > 0;
        }
        /// <summary>
        /// Forward navigation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButtonForward_Click(object sender, EventArgs e)
        {
            if (_navigation_forward.Count > 0)
            {
                // The entry becomes the new top of the back stack, matching the rule that the top
                // is always the view on screen.
                NavigationData item = _navigation_forward.Pop();

                _navigation_back.Push(item);

                NavigateTo(item);

                toolStripButtonForward.Enabled = _navigation_forward.Count > 0;
                toolStripButtonHistory.Enabled = _navigation_back.Count > 1;
            }
        }
        /// <summary>
        /// Navigate back and forward
        /// </summary>
        /// <param name="item"></param>
        private void NavigateTo(NavigationData item)
        {
            // Every Show call here passes nonav true, so replaying an entry does not push it again
            // or clear the forward stack. A NavigationType with no case here shows nothing.
            switch (item.Item)
            {
                case NavigationType.Config:
                    // The Data layout must match how the entry was built: Config and History hold
                    // { cub }, and Datalog holds { cub, run }. Grid, Help, Preferences and
                    // DockGrid entries carry null and never read Data.
                    ShowConfig(item.Data[0] as Cub, true);
                    break;
                case NavigationType.CubGrid:
                    ShowGrid(true);
                    break;
                case NavigationType.Datalog:
                    ShowDatalog(item.Data[0] as Cub, item.Data[1] as DatalogRun, true);
                    break;
                case NavigationType.DockGrid:
                    ShowDockGrid(true);
                    break;
                case NavigationType.Help:
                    ShowHelp(true);
                    break;
                case NavigationType.History:
                    ShowHistory(item.Data[0] as Cub, true);
                    break;
                case NavigationType.Preferences:
                    ShowPreferences(true);
                    break;

            }
        }
        /// <summary>
        /// Push a navigation item onto the stack
        /// </summary>
        /// <param name="item"></param>
        private void PushNavigation(NavigationData item)
        {
            // The history has a limit, so when we reach the limit,
            // drop the oldest item out of the way.
            if (_navigation_back.Count == navigation_items)
            {
                // The back stack holds at most navigation_items (10) entries. ToArray lists them
                // from top to bottom, so items[0] is the current view and items[9] is the oldest.
                // Re-pushing items[8] down to items[0] keeps their order and leaves out the
                // oldest. After the push below, the count is back to 10.
                NavigationData[] items = _navigation_back.ToArray();

                _navigation_back.Clear();

                for (int index = items.Length - 2; index >= 0; --index)
                {
                    _navigation_back.Push(items[index]);
                }
            }

            _navigation_back.Push(item);

            // The top of the back stack is the view on screen, so Back is only useful when there
            // is at least one entry below it.
            toolStripButtonHistory.Enabled = _navigation_back.Count > 1;

            // Opening a new view through any path other than Forward starts a new branch, so the
            // entries that could be replayed forward no longer apply.
            _navigation_forward.Clear();
            toolStripButtonForward.Enabled = false;
        }
    }
}
