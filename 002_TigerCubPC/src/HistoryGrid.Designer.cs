using SourceGrid.Cells.Editors;
using System;
using System.Collections.Generic;
using System.Drawing;
using Language;
using TigerCub;
using System.Windows.Forms;
using Upgrade;
using DevAge.Drawing;
using Utilities;
using log4net;

namespace TigerCubPC
{
    public partial class HistoryGrid : UserControl
    {
        List<Cub> _cubs;
        bool IsRechangingSelection;

        private System.ComponentModel.IContainer components = null;
        private GridExtensions.BaseGrid grid1;
        private static readonly ILog log = LogManager.GetLogger(typeof(CubGrid));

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
        private LogButtonEventHandler t;
        public delegate void LogButtonEventHandler(Cub cub, DatalogRun run);

        
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            grid1 = new GridExtensions.BaseGrid();
            SuspendLayout();
            // 
            // grid1
            // 
            grid1.Dock = DockStyle.Fill;
            grid1.EnableSort = false;
            grid1.Location = new Point(0, 0);
            grid1.Name = "grid1";
            grid1.OptimizeMode = SourceGrid.CellOptimizeMode.ForRows;
            grid1.SelectionMode = SourceGrid.GridSelectionMode.Row;
            grid1.Size = new Size(582, 390);
            grid1.TabIndex = 0;
            grid1.TabStop = true;
            grid1.ToolTipText = "";
            
            // 
            // HistoryGrid
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(grid1);
            Name = "HistoryGrid";
            Size = new Size(582, 390);
            ResumeLayout(false);

        }
        #endregion
        public HistoryGrid()
        {
            InitializeComponent();


            grid1.Redim(1, 6);
            grid1[0, 0] = new SourceGrid.Cells.ColumnHeader(Language.Language.SerialNumber);
            grid1[0, 1] = new SourceGrid.Cells.ColumnHeader(Language.Language.Name);
            grid1[0, 2] = new SourceGrid.Cells.ColumnHeader(Language.Language.Calibration);
            grid1[0, 3] = new SourceGrid.Cells.ColumnHeader(Language.Language.BumpTest);
            grid1[0, 4] = new SourceGrid.Cells.ColumnHeader(Language.Language.Datalog);
            grid1[0, 5] = new SourceGrid.Cells.ColumnHeader(Language.Language.Firmware);
            grid1.FixedRows = 1;

            grid1.EnableSort = false;
            grid1.SelectionMode = SourceGrid.GridSelectionMode.Row;
            grid1.SortedRangeRows += new SourceGrid.SortRangeRowsEventHandler(grid1_SortedRangeRows);

            grid1.AutoStretchColumnsToFitWidth = true;
            grid1.AutoSizeCells();
            DevAge.Drawing.RectangleBorder border = (grid1.Selection as SourceGrid.Selection.SelectionBase).Border;
            border.SetWidth(0);
            (grid1.Selection as SourceGrid.Selection.SelectionBase).Border = border;

            (grid1.Selection as SourceGrid.Selection.SelectionBase).BackColor = Color.FromArgb(0, Color.Black);


            grid1.VScrollBar.ValueChanged += delegate(object sender, EventArgs valueChangedEventArgs)
            {
                foreach (SourceGrid.LinkedControlValue lk in grid1.LinkedControls)
                    lk.Control.Visible = lk.Position.Row > grid1.VScrollBar.Value;
                SourceGrid.Position p = grid1.Selection.ActivePosition;
                if (p.Row <= grid1.VScrollBar.Value)
                {
                    IsRechangingSelection = false;
                    foreach (SourceGrid.LinkedControlValue lk in grid1.LinkedControls)
                        grid1.Selection.SelectRow(lk.Position.Row, false);
                    IsRechangingSelection = true;
                    grid1.Selection.SelectRow(grid1.VScrollBar.Value + 1, true);
                }
            };
        }
        void grid1_SortedRangeRows(object sender, SourceGrid.SortRangeRowsEventArgs e)
        {
  
        }

        void sctrl_ExpandButtonEvent(BaseDevice cub, bool expand)
        {
            if (cub.GridRow > 0)
            {
                SourceGrid.LinkedControlValue lc;
                lc = grid1.GetLinkedControl(cub.GridRow, 1);
                if (lc != null)
                    (lc.Control as GridExtensions.ExpandableView).Expanded = expand;
                lc = grid1.GetLinkedControl(cub.GridRow, 2);
                if (lc != null)
                    (lc.Control as GridExtensions.ExpandableView).Expanded = expand;
                lc = grid1.GetLinkedControl(cub.GridRow, 3);
                if (lc != null)
                    (lc.Control as GridExtensions.ExpandableView).Expanded = expand;
                lc = grid1.GetLinkedControl(cub.GridRow, 4);
                if (lc != null)
                    (lc.Control as GridExtensions.ExpandableView).Expanded = expand;

                grid1.AutoStretchColumnsToFitWidth = true;
                grid1.AutoSizeCells();
                grid1.RecalcCustomScrollBars();
            }
            this.Refresh();
        }

        public event LogButtonEventHandler LogButtonEvent
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { t += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { t -= value; }
        }   
        void HistoryGrid_ButtonEvent(BaseDevice cub, string text)
        {
            if (text.StartsWith("Run"))
            {
                if (t != null)
                {
                    try
                    {
                        int runNumber = Int32.Parse(text.Substring(3));
                        t((cub as Cub), (cub as Cub).Data.Runs[runNumber - 1]);
                    }
                    catch (FormatException e)
                    {
                        log.Error("Run number error in " + text);
                    }
                    catch (IndexOutOfRangeException e)
                    {
                        log.Error("Run number error in " + text);
                    }
                }
            }
            else if (text == "Export")
            {
                SaveFileDialog saveFD = new SaveFileDialog();
                saveFD.DefaultExt = ".csv";
                saveFD.Title = Language.Language.ExportToCSV;

                if (System.Windows.Forms.DialogResult.OK == saveFD.ShowDialog())
                    (cub as Cub).ExportCSV(saveFD.FileName, null);
                saveFD.Dispose();
            }
        }

}

}
