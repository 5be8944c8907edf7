/*
 * A clickable tile that shows a scene name, and a flag image when selected. It never changes its
 * own selection: a left press only raises SelectedChanged, and the subscriber is expected to set
 * IsSelected. Hovering swaps the grid background to MouseEnterColor and then back to transparent,
 * while the color setters repaint at once only when their state is active.
 */
namespace VelteTor.CustomControl
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// 现场切换按键
    /// </summary>
    public partial class Scene : UserControl
    {
        /// <summary>
        /// 布尔选中
        /// </summary>
        private bool _isSelected = false;

        /// <summary>
        /// 字符串其场名称
        /// </summary>
        private string _sceneName = string.Empty;

        /// <summary>
        /// 笔刷颜色
        /// </summary>
        private SolidColorBrush _bottomColor = Brushes.Black;

        /// <summary>
        /// 笔刷默认后背颜色
        /// </summary>
        private SolidColorBrush _defautBackColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#333333"));

        /// <summary>
        /// 笔刷鼠标进入颜色
        /// </summary>
        private SolidColorBrush _mouseEnterColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#04dee9"));
        public Scene()
        {
            // Creates txt_name, img_flag, bor and grid, which the property setters write to, so no
            // setter can run before this call.
            InitializeComponent();
        }

        /// <summary>
        /// 允许选中状态自定义事件
        /// </summary>
        public event EventHandler SelectedChanged;

        #region 属性名称

        /// <summary>
        /// 获取或设置是否选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }

            set
            {
                if (this._isSelected == value)
                {
                    return;
                }

                this._isSelected = value;
                // Hidden keeps the flag's space reserved, so selecting does not shift the name.
                this.img_flag.Visibility = this._isSelected ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// 获取或设置场景名称
        /// </summary>
        public string SceneName
        {
            get
            {
                return this._sceneName;
            }

            set
            {
                if (this._sceneName != value)
                {
                    this._sceneName = value;
                    this.txt_name.Text = this._sceneName;
                }
            }
        }

        /// <summary>
        /// 获取或设置场景索引
        /// </summary>
        public int SceneIndex { get; set; }

        /// <summary>
        /// 获取或设置场景下边框颜色
        /// </summary>
        public SolidColorBrush BottomColor
        {
            get
            {
                return this._bottomColor;
            }

            set
            {
                // == on brushes compares instances, so a different brush with the same color still
                // counts as a change and is applied.
                if (_bottomColor == value)
                {
                    return;
                }

                this._bottomColor = value;
                this.bor.BorderBrush = _bottomColor;
            }
        }

        /// <summary>
        /// 获取或设置场景默认背景色
        /// </summary>
        public SolidColorBrush DefautBackColor
        {
            get
            {
                return this._defautBackColor;
            }

            set
            {
                if (_defautBackColor == value)
                {
                    return;
                }

                this._defautBackColor = value;
                // Applied at once only while unselected; while selected the current background is
                // left alone.
                if (!this.IsSelected) this.grid.Background = value;
            }
        }

        /// <summary>
        /// 获取或设置场景鼠标进入的颜色
        /// </summary>
        public SolidColorBrush MouseEnterColor
        {
            get
            {
                return this._mouseEnterColor;
            }

            set
            {
                if (_mouseEnterColor == value)
                {
                    return;
                }

                this._mouseEnterColor = value;
                // Applied at once only while selected; otherwise it first shows on the next mouse
                // enter.
                if (this.IsSelected) this.grid.Background = value;
            }
        }

        #endregion

        #region 鼠标事件

        /// <summary>
        /// 鼠标进入设置选中状态
        /// </summary>
        /// <param name="e">Mouse事件参数</param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            // The base handler is not called; the hover color replaces the background whatever the
            // selection, and the hand cursor marks the tile as clickable.
            this.grid.Background = this.MouseEnterColor;
            Cursor = Cursors.Hand;
        }

        /// <summary>
        /// 鼠标离开设置选中状态
        /// </summary>
        /// <param name="e">Mouse事件参数</param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // Leaving restores a transparent background rather than DefautBackColor, whatever the
            // selection state.
            this.grid.Background = Brushes.Transparent;
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 鼠标左键按下选中状态
        /// </summary>
        /// <param name="e">Mouse事件参数</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Raised with null args; IsSelected is not changed here.
            if (this.SelectedChanged != null)
                SelectedChanged(this, null);
        }

        #endregion
    }
}
