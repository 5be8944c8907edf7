/*
 * Hosts the play-list rows. AddRows creates a PlayRecord, wires its five events to this control,
 * and appends it both to pnl_list, which displays it, and to Rows, which the handlers use for
 * bounds checks and renumbering. CurrentRow keeps the selection to a single row, and double clicks
 * are re-raised as PlayEvent with the row as sender. Move and delete gestures become a command
 * sent to the current device through OpList, which reads the file name each handler stores in
 * _curFilename just before calling it.
 */
namespace VelteTor.CustomControl
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Tiger.bas.Core;
    using Tiger.bas.Manager;
    using VelteTor.Dialogs;
    using VelteTor.LanguageString;

    /// <summary>
    /// 播歌列表
    /// </summary>
    public partial class PlayView : UserControl
    {
        public PlayView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 播放事件
        /// </summary>
        public event EventHandler PlayEvent;

        /// <summary>
        /// 当前文件名
        /// </summary>
        private string _curFilename;

        /// <summary>
        /// 获取或设置当前行
        /// </summary>
        public PlayRecord CurrentRow { get; set; }

        /// <summary>
        /// Kept in step with pnl_list.Children: each add, delete and clear changes both, and the
        /// up/down bounds checks rely on its count.
        /// </summary>
        public List<PlayRecord> Rows = new List<PlayRecord>();

        /// <summary>
        /// 添加播歌行
        /// </summary>
        /// <param name="index">歌曲序号</param>
        /// <param name="filename">歌曲名</param>
        /// <param name="obj">关值</param>
        public void AddRows(int index, string filename, object obj = null)
        {
            PlayRecord play = new PlayRecord();
            // Index is expected to match the row's position in Rows; the move guards compare it
            // with 0 and with Rows.Count - 1.
            play.Index = index;
            play.FileName = filename;
            play.Value = obj;
            play.DeleteEvent += this.Play_DeleteEvent;
            play.UpwardEvent += this.Play_UpwardEvent;
            play.DownwardEvent += this.Play_DownwardEvent;
            play.SelectedChanged += this.Play_SelectedChanged;
            play.PlayEvent += this.Play_PlayEvent;
            this.pnl_list.Children.Add(play);
            this.Rows.Add(play);
        }

        #region 播放列表
        /// <summary>
        /// 播放
        /// </summary>
        /// <param name="sender">无用</param>
        /// <param name="e">无用</param>
        private void Play_PlayEvent(object sender, EventArgs e)
        {
            PlayRecord play = (PlayRecord)sender;
            // Re-raised with the row itself as sender, so subscribers can read its FileName, Index
            // and Value.
            this.PlayEvent?.Invoke(play, null);
        }

        /// <summary>
        /// 选中更改
        /// </summary>
        /// <param name="sender">无用</param>
        /// <param name="e">无用</param>
        private void Play_SelectedChanged(object sender, EventArgs e)
        {
            PlayRecord play = (PlayRecord)sender;
            // This usually re-enters the handler through the Selected setter. The nested call
            // deselects the old row and sets CurrentRow, so when the outer call resumes,
            // CurrentRow already equals play and only the assignment repeats.
            play.Selected = true;
            if (this.CurrentRow != null && !this.CurrentRow.Equals(play))
            {
                this.CurrentRow.Selected = false;
            }

            this.CurrentRow = play;
        }

        /// <summary>
        /// 下移
        /// </summary>
        /// <param name="sender">无用</param>
        /// <param name="e">无用</param>
        private void Play_DownwardEvent(object sender, EventArgs e)
        {
            PlayRecord play = (PlayRecord)sender;
            // The last row cannot move down; e.g. with 5 rows, Index 4 returns here.
            if (play.Index == this.Rows.Count - 1) return;
            int pos = play.Index;
            string file = play.FileName;
            this._curFilename = file;
            // Only the device command is sent; Rows and pnl_list keep their order here. For Index
            // 2 this sends lpos 2 and fpos 3.
            this.OpList(1, pos);
        }

        /// <summary>
        /// 上移
        /// </summary>
        /// <param name="sender">无用</param>
        /// <param name="e">无用</param>
        private void Play_UpwardEvent(object sender, EventArgs e)
        {
            PlayRecord play = (PlayRecord)sender;
            // The first row cannot move up; for Index 2, OpList sends lpos 2 and fpos 1.
            if (play.Index == 0) return;
            int pos = play.Index;
            string file = play.FileName;
            this._curFilename = file;
            this.OpList(0, pos);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender">无用</param>
        /// <param name="e">无用</param>
        private void Play_DeleteEvent(object sender, EventArgs e)
        {
            PlayRecord play = (PlayRecord)sender;
            // Nothing changes unless the user confirms the message box, whose text is the
            // localized prompt, a blank line, then the file name.
            if (DialogHelper.MsgBoxHelper(LanguageString.Language.StrTip[LanguageString.Language.Code], LanguageString.Language.StrDelSong[LanguageString.Language.Code] + "\r\n\r\n" + play.FileName))
            {
                this.pnl_list.Children.Remove(play);
                this.Rows.Remove(play);
                // Unsubscribing removes every link from the deleted row back to this control.
                play.DeleteEvent -= this.Play_DeleteEvent;
                play.UpwardEvent -= this.Play_UpwardEvent;
                play.DownwardEvent -= this.Play_DownwardEvent;
                play.SelectedChanged -= this.Play_SelectedChanged;
                play.PlayEvent -= this.Play_PlayEvent;
                // Rows after the deleted one move up by one; e.g. deleting Index 2 from five rows
                // turns Index 3 and 4 into 2 and 3, shown as 3 and 4. The deleted row's own Index
                // is left unchanged, so it still names the removed slot for OpList.
                for (int i = 0; i < this.Rows.Count; i++)
                {
                    if (this.Rows[i].Index > play.Index)
                    {
                        this.Rows[i].RowIndex -= 1;
                        this.Rows[i].Index -= 1;
                    }
                }

                this._curFilename = play.FileName;
                this.OpList(2, play.Index);
            }
        }

        /// <summary>
        /// 操作列表
        /// </summary>
        /// <param name="cmd">操作指令</param>
        /// <param name="arg">索引参数</param>
        public void OpList(int cmd, int arg)
        {
            // Nothing is sent while no file name has been recorded; the name is never cleared, so
            // a later direct call reuses the last one.
            if (this._curFilename != null)
            {
                Protocal.UsbPlayItem item = default(Protocal.UsbPlayItem);
                switch (cmd)
                {
                    // Cases 0 and 1 share command 0x40 and differ only in fpos, one below or one
                    // above lpos; case 2 uses 0x41 with fpos set to all bits. Any other cmd leaves
                    // these fields at their defaults, and the item is still sent.
                    case 0:
                        item.cmd = 0x40;
                        item.lpos = (uint)arg;
                        item.fpos = (uint)arg - 1;
                        break;
                    case 1:
                        item.cmd = 0x40;
                        item.lpos = (uint)arg;
                        item.fpos = (uint)arg + 1;
                        break;
                    case 2:
                        item.cmd = 0x41;
                        item.lpos = (uint)arg;
                        item.fpos = (uint)0xFFFFFFFF;
                        break;
                }

                item.file = this._curFilename;
                item.duration = 0xFFFFFFFF;
                var device = DevManager.CurrentDevice;
                // Without a current device the request is dropped without any notice.
                if (null == device) return;
                Protocal.PlayUsbPlayList(device.Ip, item);
                return;
            }
        }
        #endregion

        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {
            // Empties both collections together; CurrentRow keeps whatever row it held.
            this.Rows.Clear();
            this.pnl_list.Children.Clear();
        }

        /// <summary>
        /// 语言更改
        /// </summary>
        public void LanguageChanged()
        {
            // Both header labels are looked up by the current language code, so this must be
            // called again after the code changes.
            this.lbl_fileName.Content = LanguageString.Language.StrPlayList[LanguageString.Language.Code];
            this.lbl_opration.Content = LanguageString.Language.StrOperate[LanguageString.Language.Code];
        }

        /// <summary>
        /// 重绘
        /// </summary>
        /// <param name="drawingContext">绘图上下文</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Recomputed on each render so the scroll area stays 30 units shorter than the
            // control; e.g. a height of 300 gives 270.
            this.sroV.MaxHeight = this.ActualHeight - 30;
        }
    }
}
