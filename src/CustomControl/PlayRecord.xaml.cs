/*
 * A single row of a play list: it shows a 1-based position number and a file name, highlights
 * itself when selected, and shows its delete, up and down buttons only while the mouse is over it.
 * The row never changes the list itself. Each gesture becomes one of the row's events, with the
 * row as sender, and the owning list decides what to do. Selection runs both ways: a left press
 * raises SelectedChanged, and setting Selected to true paints the highlight and raises
 * SelectedChanged again, so the owner's handler must cope with being entered twice.
 */
namespace VelteTor.CustomControl
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using VelteTor.Dialogs;
    using VelteTor.LanguageString;

    /// <summary>
    /// 播歌列表，行项
    /// </summary>
    public partial class PlayRecord : UserControl
    {
        #region 自定义事件

        /// <summary>
        /// 向上事件
        /// </summary>
        public event EventHandler UpwardEvent;

        /// <summary>
        /// 向下事件
        /// </summary>
        public event EventHandler DownwardEvent;

        /// <summary>
        /// 删除事件
        /// </summary>
        public event EventHandler DeleteEvent;

        /// <summary>
        /// 选中更改
        /// </summary>
        public event EventHandler SelectedChanged;

        /// <summary>
        /// 播放更改
        /// </summary>
        public event EventHandler PlayEvent;

        #endregion

        /// <summary>
        /// 隐藏序号列
        /// </summary>
        private bool _IsHideHeaderColumn = true;

        /// <summary>
        /// 保存索引，从0开始
        /// </summary>
        private int _index = -1;

        /// <summary>
        /// 显示在界面的索引，从1开始
        /// </summary>
        private int _RowIndex = 0;

        /// <summary>
        /// 文件名
        /// </summary>
        public string _fileName = string.Empty;

        /// <summary>
        /// 关值
        /// </summary>
        public object _value = null;

        /// <summary>
        /// 初始化选中关系
        /// </summary>
        public bool _Selected = false;

        public PlayRecord()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, which creates btn_del, btn_down and btn_up; before
            // that call those fields are null and the subscriptions below would throw.
            this.initEventHandle();
        }

        /// <summary>
        /// 初始化事件
        /// </summary>
        private void initEventHandle()
        {
            this.PreviewMouseDoubleClick += this.PlayRecord_PreviewMouseDoubleClick;
            // Preview events tunnel from the root down, so this row-level handler runs before a
            // button's own handler: pressing delete, up or down also selects the row first.
            this.PreviewMouseLeftButtonDown += this.PlayList_PreviewMouseLeftButtonDown;

            // All three buttons share one handler, which tells them apart by comparing the sender
            // with each field.
            this.btn_del.PreviewMouseLeftButtonDown += this.Btn_PreviewMouseLeftButtonDown;
            this.btn_down.PreviewMouseLeftButtonDown += this.Btn_PreviewMouseLeftButtonDown;
            this.btn_up.PreviewMouseLeftButtonDown += this.Btn_PreviewMouseLeftButtonDown;
        }

        /// <summary>
        /// 鼠标进入
        /// </summary>
        /// <param name="e">Mouse事件参数</param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            this.pnl_btns.Visibility = System.Windows.Visibility.Visible;
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// 鼠标离开
        /// </summary>
        /// <param name="e">Mouse事件参数</param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // The buttons are Hidden rather than Collapsed, so their space stays reserved and the
            // row layout does not shift on hover.
            this.pnl_btns.Visibility = System.Windows.Visibility.Hidden;
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// 播放事件
        /// </summary>
        /// <param name="sender">无用</param>
        /// <param name="e">无用</param>
        private void PlayRecord_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double click anywhere in the row, buttons included, asks the owner to play this
            // row; the event args are always null.
            this.PlayEvent?.Invoke(this, null);
        }

        /// <summary>
        /// 按钮按下事件
        /// </summary>
        /// <param name="sender">Button对象</param>
        /// <param name="e">无用</param>
        private void Btn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the three buttons are subscribed, so the sender is always one of them and
            // exactly one branch raises its event.
            var btn = (Button)sender;
            if (btn.Equals(this.btn_del))
            {
                this.DeleteEvent?.Invoke(this, null);
            }
            else if (btn.Equals(this.btn_down))
            {
                this.DownwardEvent?.Invoke(this, null);
            }
            else if (btn.Equals(this.btn_up))
            {
                this.UpwardEvent?.Invoke(this, null);
            }
        }

        /// <summary>
        /// 选中更改
        /// </summary>
        /// <param name="sender">无用</param>
        /// <param name="e">无用</param>
        private void PlayList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Raised on every left press, even on a row that is already selected; the owner then
            // sets Selected, which is what paints the highlight.
            this.SelectedChanged?.Invoke(this, null);
        }

        #region 属性名称

        /// <summary>
        /// 获取set隐藏序号列
        /// </summary>
        public bool IsHideHeaderColumn
        {
            get
            {
                return this._IsHideHeaderColumn;
            }

            set
            {
                // The field starts as true, so assigning true leaves lbl_index as the markup
                // defines it; only a real change touches its visibility.
                if (this._IsHideHeaderColumn == value)
                {
                    return;
                }

                this._IsHideHeaderColumn = value;
                this.lbl_index.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// 获取set保存索引，从0开始
        /// </summary>
        public int Index
        {
            get
            {
                return this._index;
            }

            set
            {
                if (this._index == value)
                {
                    return;
                }

                this._index = value;
                // Keeps the displayed number one above the stored index, e.g. Index 3 shows "4";
                // the field starts at -1 so that assigning 0 counts as a change and still sets
                // RowIndex to 1.
                this.RowIndex = this._index + 1;
            }
        }

        /// <summary>
        /// 获取set显示在界面的索引，从1开始
        /// </summary>
        public int RowIndex
        {
            get
            {
                return this._RowIndex;
            }

            set
            {
                if (this._RowIndex == value)
                {
                    return;
                }

                this._RowIndex = value;
                // RowIndex can also be set alone: PlayView's delete loop lowers RowIndex first, so
                // the Index assignment that follows computes the same value and this setter
                // returns early.
                this.lbl_index.Content = this._RowIndex.ToString();
            }
        }

        /// <summary>
        /// 获取set文件名
        /// </summary>
        public string FileName
        {
            get
            {
                return this._fileName;
            }

            set
            {
                if (this._fileName != value)
                {
                    this._fileName = value;
                    this.lbl_fileName.Content = this._fileName;
                }
            }
        }

        /// <summary>
        /// 获取或设置关值
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// 获取set初始化选中关系
        /// </summary>
        public bool Selected
        {
            get
            {
                return this._Selected;
            }

            set
            {
                // The early return on an unchanged value stops recursion: PlayView's
                // SelectedChanged handler assigns Selected = true, which re-enters here with the
                // same value and returns.
                if (this._Selected == value)
                {
                    return;
                }

                this._Selected = value;
                if (this._Selected)
                {
                    this.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#04dee9"));
                    // Selecting from code also notifies the owner, so setting Selected = true
                    // deselects the previous row in PlayView just as a click does.
                    this.SelectedChanged?.Invoke(this, null);
                }
                else
                {
                    // Deselecting only clears the background and raises nothing.
                    this.Background = Brushes.Transparent;
                }
            }
        }

        #endregion

    }
}
