/*
 * Builds a grid of toggle buttons that edits part of a boolean mix matrix: columns follow input
 * channels, and rows follow the matrix's second dimension from index 16 upward. InitParamter lays
 * out the buttons through GetMixBtn, which places each one at the shared startX and startY fields,
 * and binds each grid cell to a NotifyValue entry. Checking a cell writes into that entry, the
 * corner button clears every cell, and mouse movement highlights the row and column under the
 * pointer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Tiger.bas.NetData;
using Tiger.bas.Core;
using Tiger.bas.Manager;
using System.Timers;
using VelteTor.CustomControl;
using VelteTor.LanguageString;
using VelteTor.View.ViewData;

namespace VelteTor.Dialogs
{
    public partial class TPSMatrixView : winbase
    {
        public TPSMatrixView()
        {
            InitializeComponent();
            initEventHandle();
            lbl_tip.Content = LanguageString.Language.TPSMatrix[LanguageString.Language.Code];
        }
        private void initEventHandle()
        {
            btnClose.Click += new RoutedEventHandler(BtnClose_Click);
            this.Canvas_TPSMatrix.PreviewMouseMove += new MouseEventHandler(Canvas_Mixbtn_PreviewMouseMove);
        }
        #region 点击Mixbtn 事件   Canvas_Mixbtn_PreviewMouseMove
        void Canvas_Mixbtn_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Only grid cells are in listMixerBtns, so headers never match; a hit lights every
            // cell that shares its row (OutIndex) or its column (InIndex), drawing a cross through
            // the pointer.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Point p = e.GetPosition(this.Canvas_TPSMatrix);
                MixerCheckButton btn = listMixerBtns.Find(v => v.LocationRect.Contains(p));
                if (btn == null)
                {
                    this.Cursor = Cursors.Arrow;
                    foreach (MixerCheckButton mixbtn in listMixerBtns)
                    {
                        mixbtn.IsMouseOverBkg = false;
                    }
                }
                else
                {
                    this.Cursor = Cursors.Hand;
                    foreach (MixerCheckButton mixbtn in listMixerBtns)
                    {
                        mixbtn.IsMouseOverBkg = (mixbtn.OutIndex == btn.OutIndex) || (mixbtn.InIndex == btn.InIndex);
                    }
                }
            }));
        }
        #endregion
        /// <summary>
        /// Indexed [column, row] with rows shifted by 16, so [x, y] holds the same entry as
        /// MixMatrixValues[x, y + 16].
        /// </summary>
        public NotifyValue<bool>[,] TPSMixMatrixValues { get; set; }
        private void Btn_Clear_Click(object sender, RoutedEventArgs e)
        {
            foreach (MixerCheckButton btn in listMixerBtns) btn.IsChecked = false;
        }
        /// <summary>
        /// The top-left corner button; Mixer_CheckedChanged compares against it to run a clear
        /// instead of writing a value.
        /// </summary>
        public MixerCheckButton ClearMix { get; set; }
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        #region 初始化  InitParamter
        public void InitParamter(MatrixViewData matrixViewData)
        {
            // Only rows from index 16 onward are shown; a second dimension of 32 gives 16 rows,
            // and 16 or less gives none.
            RowCount = matrixViewData.MixMatrixValues.GetLength(1) - 16;
            TPSMixMatrixValues = new NotifyValue<bool>[ColCount, RowCount];
            // startX is still 5 here, so 16 columns give a width of 65 + 16 × 66 + 20 + 5 = 1146,
            // and 16 rows give a height of 17 × 25 + 50 = 475.
            this.Width = OutBtnWid + ColCount * (mixWid + dicSpace) + 20 + startX;
            this.Height = (RowCount + 1) * (mixHeight + dicSpace) + 50;
            #region 初始化 在Canvas_TPSMatrix 上添加一个Button按钮
            for (int x = -1; x < ColCount; x++)
            {
                // Column -1 is placed at the starting startX; the first step adds OutBtnWid and
                // later steps add mixWid, each plus the 1-pixel gap, so columns start at 5, 71,
                // 137 and so on.
                if (x >= 0) startX = startX + (x == 0 ? OutBtnWid : mixWid) + dicSpace;
                startY = 0;
                #region RemoveTP Button
                for (int y = -1; y < RowCount; y++)
                {
                    // Index -1 marks the header column or row; the cases below turn each button
                    // into the corner, a column header, a row header or a grid cell.
                    MixerCheckButton mixBtn = GetMixBtn(x, y, true, true, x < 0 ? LanguageString.Language.StrClear[LanguageString.Language.Code] : matrixViewData.InputChanName[x].Value);
                    if (x >= 0 && y < 0) mixBtn.ToolTip = mixBtn.Text;
                    if (x < 0 && y < 0)
                    {
                        mixBtn.Width = OutBtnWid;
                        ClearMix = mixBtn;
                    }
                    if (x >= 0 && y >= 0)
                    {
                        mixBtn.IsShowText = false;
                        mixBtn.Text = string.Empty;
                        listMixerBtns.Add(mixBtn);
                        mixBtn.IsChecked = matrixViewData.MixMatrixValues[x, y + 16].Value;
                        mixBtn.Value = matrixViewData.MixMatrixValues[x, y + 16];
                        TPSMixMatrixValues[x, y] = matrixViewData.MixMatrixValues[x, y + 16];
                    }
                    if (x < 0 && y >= 0)
                    {
                        mixBtn.IsAddDotToMaxString = false;
                        mixBtn.Width = OutBtnWid;
                        // Row headers count from 1, so y = 0 shows the stream label followed by 1.
                        mixBtn.Text = LanguageString.Language.Stream[LanguageString.Language.Code] + (y + 1);
                    }
                    this.Canvas_TPSMatrix.Children.Add(mixBtn);
                    startY = startY + mixHeight + dicSpace;
                }
                #endregion
            }
            #endregion
        }
        #endregion

        #region 创建一个MixerCheckButton btn  GetMixBtn
        /// <summary>
        /// Positions the button at the current startX and startY, so callers set those first; a
        /// negative index on either axis marks a header, which gets one colour for both states.
        /// </summary>
        public MixerCheckButton GetMixBtn(int inIndex, int outIndex, bool isenabled, bool isshowText, string text)
        {
            #region 在 Canvas_TPSMatrix上添加mixBtn
            MixerCheckButton mixBtn = new MixerCheckButton();
            mixBtn.IsEnabled = isenabled;
            mixBtn.Margin = new Thickness(2);
            mixBtn.InIndex = inIndex;
            mixBtn.OutIndex = outIndex;
            mixBtn.Text = isshowText?text:string.Empty;
            mixBtn.Width = mixWid;
            mixBtn.Height = mixHeight;
            if (inIndex < 0 || outIndex < 0) 
            { 
                mixBtn.DefaultColor = Brushes.WhiteSmoke; 
                mixBtn.CheckedColor = Brushes.WhiteSmoke;
            }
            Canvas.SetLeft(mixBtn, startX);
            Canvas.SetTop(mixBtn, startY);
            // Kept for the hit test in the mouse-move handler.
            mixBtn.LocationRect = new Rect(startX, startY, mixWid, mixHeight);
            if (isenabled) mixBtn.CheckedChanged += new EventHandler(Mixer_CheckedChanged);
            #endregion
            return mixBtn;
        }
        void Mixer_CheckedChanged(object sender, EventArgs e)
        {
            MixerCheckButton mixer = (MixerCheckButton)sender;
            // The corner clears the grid, and a grid cell copies its checked state into its bound
            // entry; Value is assigned only to grid cells, so the other headers change nothing.
            if (mixer.Equals(ClearMix)) Btn_Clear_Click(null, null);
            else if (mixer.Value != null) mixer.Value.Value = mixer.IsChecked;
        }
        #endregion
        private List<MixerCheckButton> listMixerBtns = new List<MixerCheckButton>();
        private double startX = 5;
        private double startY = 0;
        private int RowCount = 16;
        private int ColCount = 16;
        private double OutBtnWid = 65;
        private double mixWid = 65;
        private double mixHeight = 24;
        private int dicSpace = 1;
    }
}
