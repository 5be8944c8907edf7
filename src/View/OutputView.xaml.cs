/*
 * Displays one output channel as a strip with a gain slider and gain box, mute and bypass toggles,
 * a name box and two level meters, and writes name and gain edits back to the channel's data.
 * Assigning ViewData subscribes to the channel's fields and calls UpdataParamer, which fills the
 * controls and then looks up the first DCA that lists this channel. While such a DCA is linked,
 * the slider, gain box and mute toggle show and edit the DCA's gain and mute instead of the
 * channel's own. Gain and meter redraws are queued to the dispatcher, and meter readings are
 * clamped to the sorted OutMeterConf scale.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using VelteTor.View.ViewData;
using VelteTor.Service;
using Tiger.bas.DspParams;
using Tiger.bas.Manager;
using VelteTor.Dialogs;

namespace VelteTor.View
{
	/// <summary>
	/// OutputView.xaml 的交互逻辑
	/// </summary>
	public partial class OutputView : BaseView
	{
        private List<System.Windows.Controls.MenuItem> groupList;
        private DcaViewData _MyDcaViewData;

        /// <summary>
        /// Meter scale points read from OutMeterConf, sorted ascending so conf[0] is the floor and
        /// the last entry is the ceiling.
        /// </summary>
        private List<float> conf = new List<float>();
        /// <summary>
        /// Set by DisplayDanteChnn together with the Dante icon; nothing in this class reads it.
        /// </summary>
        public bool IsDanteChnn = false;
        public OutputView()
		{
			this.InitializeComponent();
            init();
        }
        private void init()
        {
            // This handler is attached here and never detached in this class. Each OutputView
            // therefore re-resolves its DCA whenever group assignments are applied.
            GroupSetting.GroupApplyEvent += GroupSetFrom_GroupApplyEvent;
            // The setting is a comma-separated list of numbers. An empty or non-numeric entry
            // makes float.Parse throw during construction. The list needs at least one entry,
            // because conf[0] and the last entry are later read without checks.
            string[] separator = Configuration.DeviceConfig.SysConfig.OutMeterConf.ToString().Split(new char[] { ',' });
            for (int i = 0; i < separator.Length; i++)
            {
                conf.Add(float.Parse(separator[i]));
            }
            conf.Sort();
            // Only the four toggles that display *_bypass flags are inverted; mute and invert show
            // their values as they are.
            chk_eq.ValueIsInvert = true;
            chk_delay.ValueIsInvert = true;
            chk_xover.ValueIsInvert = true;
            chk_lmt.ValueIsInvert = true;
            // The name and gain boxes share Txt_ValueChanged, which tells them apart by sender.
            this.txt_gain.ValueChanged += new EventHandler(Txt_ValueChanged);
            this.txt_name.ValueChanged += new EventHandler(Txt_ValueChanged);
            slider_gain.ValueChanged += new System.EventHandler(Slider_gain_ValueChanged);
            item_copy.Click += new RoutedEventHandler(Item_Click);
            item_paste.Click += new RoutedEventHandler(Item_Click);
            // The group and DCA menu entries are hidden and get no click handlers here; only copy
            // and paste are usable.
            item_group_del.Visibility = Visibility.Collapsed;
            item_group.Visibility = Visibility.Collapsed;
            item_dca.Visibility = Visibility.Collapsed;
            item_dca_del.Visibility = Visibility.Collapsed;
            
        }
        
		#region DcaViewData
		/// <summary>
		/// 从内存中找出符合该Output条件的DCA数据对象
		/// </summary>
		/// <returns></returns>
		private DcaViewData GetMyDcaViewData()
        {
            List<BaseParam> dcaParamList = DevManager.CurrentVertex.DspParamDic["DCA"];
            for (int i = 0; i < dcaParamList.Count; i++)
            {
                // The loop count comes from the DCA parameter list, and the same index selects the
                // DCA view data, so the two lists must line up.
                DcaViewData dca = (DcaViewData)ViewDataService.GetViewData(typeof(DcaViewData), i);
                //这个是Dca里面的
                if (dca.DcAerParam.ChanValueList[OutputData.ChanNumber].Value == true &&
                    dca.DcAerParam.ChanType.Value == 3)
                {
                    // The first match wins. A DCA must list this channel as a member and have
                    // ChanType 3, so if DCAs 1 and 2 both qualify, DCA 1 is returned.
                    return dca;
                }
            }
            // No match returns null, which unlinks the view from any DCA.
            return null;
        }
        #endregion DcaViewData
        
		#region Group切换事件
        /// <summary>
        /// Group分配完成后切换到本组的样式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GroupSetFrom_GroupApplyEvent(object sender, EventArgs e)
        {
            
            // Re-resolves the link and redraws the meter; the meter handler ignores its null
            // sender and arguments.
            MyDcaViewData = GetMyDcaViewData();
            MeterValue_PropertyChanged(null, null);
        }
        #endregion Group切换事件
        
		#region DCA分组相当于2代机的通道分组
        /// <summary>
        /// 设置这条Output的属于的Dca分组，如果为空则为不属于任何分配，则将Dca分配为0
        /// </summary>
        public DcaViewData MyDcaViewData
        {
            get
            {
                return _MyDcaViewData;
            }
            set
            {
                // Handlers come off the old DCA before the new one is stored. Assigning the same
                // DCA again therefore leaves one subscription, and assigning null leaves none.
                if (_MyDcaViewData != null)//解除
                {
                    _MyDcaViewData.DcAerParam.Mute.PropertyChanged -= GroupValue_PropertyChanged;
                    _MyDcaViewData.DcAerParam.Gain.PropertyChanged -= GroupValue_PropertyChanged;
                }
                _MyDcaViewData = value;
                if (_MyDcaViewData != null)//注册
                {
                    _MyDcaViewData.DcAerParam.Mute.PropertyChanged += GroupValue_PropertyChanged;
                    _MyDcaViewData.DcAerParam.Gain.PropertyChanged += GroupValue_PropertyChanged;
                }
                // Runs on every assignment, including null, so the group marker and the gain
                // source are refreshed together.
                UpdateDcaView();
            }
        }
        /// <summary>
        /// 刷新视图
        /// </summary>
        private void UpdateDcaView()
        {
            if (MyDcaViewData != null)
            {
                // Group IDs are offset by one so that 0 can mean no DCA. For example, a DCA with
                // ChanNumber 2 gives GroupID 3 and colour groupColorList[3].
                slider_gain.GroupID = MyDcaViewData.ChanNumber + 1;
            }
            else
            {
                slider_gain.GroupID = 0;
            }
            // groupColorList needs an entry for every possible GroupID, including 0 for the
            // unlinked colour.
            slider_gain.GroupColor = groupColorList[slider_gain.GroupID];
            OutpDatatAndDcaChanged();
        }
		#endregion DCA分组相当于2代机的通道分组
        
        private void OutpDatatAndDcaChanged()
        {
            // Queued with BeginInvoke so it can be called from whichever thread raises
            // PropertyChanged. Consecutive calls each run later, in the order they were queued.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Read when the action runs, so it matches the DCA link at that moment.
                bool res = MyDcaViewData != null;
                // While a DCA is linked, every gain bound and value comes from the DCA, so the
                // slider spans the DCA's range rather than the channel's.
                slider_gain.Maximum = res ? MyDcaViewData.DcAerParam.Gain.max : OutputData.ChanGain.max;
                slider_gain.Minimum = res ? MyDcaViewData.DcAerParam.Gain.min : OutputData.ChanGain.min;
                slider_gain.Value = res ? MyDcaViewData.DcAerParam.Gain.Value : OutputData.ChanGain.Value;
                chk_mute.Value = res ? MyDcaViewData.DcAerParam.Mute : OutputData.Mute;
                txt_gain.MaxValue = res ? MyDcaViewData.DcAerParam.Gain.max : OutputData.ChanGain.max;
                txt_gain.MinValue = res ? MyDcaViewData.DcAerParam.Gain.min : OutputData.ChanGain.min;
                txt_gain.Value = res ? MyDcaViewData.DcAerParam.Gain.Value : OutputData.ChanGain.Value;
            }));
        }

		#region 选择组
        /// <summary>
        /// 点击切换选择样式
        /// </summary>
        public void Selected_Changed()
        {
            // IsSelected is read only when this is called, so it must be called again after
            // IsSelected changes.
            bor.BorderBrush = IsSelected ? SelBorder : unSelBorder;
        }
        #endregion 选择组
        
		#region sldider_changed
        /// <summary>
        /// 滑动条发生变化，更新界面视图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Slider_gain_ValueChanged(object sender, EventArgs e)
        {
            // The slider writes to whichever gain it currently displays: the DCA gain when linked,
            // otherwise the channel gain, converted to an integer.
            if (MyDcaViewData == null)
                OutputData.ChanGain.Value = Convert.ToInt32(slider_gain.Value);
            else
                MyDcaViewData.DcAerParam.Gain.Value = Convert.ToInt32(slider_gain.Value);
        }
        #endregion sldider_changed
        
		#region txt_changed
        void Txt_ValueChanged(object sender, EventArgs e)
        {
            CustomControl.customTextBox t = (CustomControl.customTextBox)sender;
            // Name edits are written directly. Gain edits only move the slider, leaving
            // Slider_gain_ValueChanged to choose the channel or DCA target; the (int) cast drops
            // any fraction toward zero.
            if (t.Equals(txt_name))
                OutputData.ChanName.Value = t.TextValue;
            else
                slider_gain.Value = (int)t.Value;
        }
        #endregion txt_changed
        
		#region dante Output判断
        /// <summary>
        /// 是否显示dante图标
        /// </summary>
        /// <param name="isDante"></param>
        public void DisplayDanteChnn(bool isDante)
        {
            IsDanteChnn = isDante;
            // Hidden, unlike Collapsed, keeps the icon's layout space.
            this.img_dante.Visibility = isDante == true ? Visibility.Visible : Visibility.Hidden;
        }
        #endregion dante Output判断
        
		#region 刷新视图
        /// <summary>
        /// 视图绑定的数据对象
        /// </summary>
        public override IViewData ViewData
        {
            get
            {
                return OutputData;
            }
            set
            {
                // Subscriptions are added here, not in UpdataParamer, so calling UpdataParamer
                // alone does not re-subscribe. A null value detaches the handlers and leaves the
                // controls showing the old values.
                if (OutputData != null)
                    UnRegisterEvent();
                OutputData = (OutputViewData)value;
                if (OutputData != null)
                {
                    RegisterEvent();
                    UpdataParamer();
                }
            }
        }
        /// <summary>
        /// 解除注册Dsp参数334字段
        /// </summary>
        public void UnRegisterEvent()
        {
            // Must mirror RegisterEvent field for field. A field added to one but not the other
            // leaves a handler on an old data object or none on the new one.
            OutputData.Mute.PropertyChanged -= Value_PropertyChanged;
            OutputData.Delay_bypass.PropertyChanged -= Value_PropertyChanged;
            OutputData.Equalizer_bypass.PropertyChanged -= Value_PropertyChanged;
            OutputData.Invert_disable.PropertyChanged -= Value_PropertyChanged;
            OutputData.Limit_bypass.PropertyChanged -= Value_PropertyChanged;
            OutputData.Xover_bypass.PropertyChanged -= Value_PropertyChanged;
            OutputData.MeterValue.PropertyChanged -= MeterValue_PropertyChanged;
            OutputData.ChanName.PropertyChanged -= Value_PropertyChanged;
            OutputData.ChanGain.PropertyChanged -= Value_PropertyChanged;
            OutputData.ShowTip.PropertyChanged -= ShowTip_PropertyChanged;
        }
        /// <summary>
        /// 注册Dsp参数334字节字段
        /// </summary>
        public void RegisterEvent()
        {
            OutputData.Mute.PropertyChanged += Value_PropertyChanged;
            OutputData.Delay_bypass.PropertyChanged += Value_PropertyChanged;
            OutputData.Equalizer_bypass.PropertyChanged += Value_PropertyChanged;
            OutputData.Invert_disable.PropertyChanged += Value_PropertyChanged;
            OutputData.Limit_bypass.PropertyChanged += Value_PropertyChanged;
            OutputData.Xover_bypass.PropertyChanged += Value_PropertyChanged;
            // Meter and tooltip changes go to their own handlers; all other fields share
            // Value_PropertyChanged.
            OutputData.MeterValue.PropertyChanged += MeterValue_PropertyChanged;
            OutputData.ChanName.PropertyChanged += Value_PropertyChanged;
            OutputData.ChanGain.PropertyChanged += Value_PropertyChanged;
            OutputData.ShowTip.PropertyChanged += ShowTip_PropertyChanged;
        }
        /// <summary>
        /// 参数显示/隐藏输出标签
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowTip_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            lbl_meter.Visibility = OutputData.ShowTip.Value ? Visibility.Visible : Visibility.Hidden;
        }
        /// <summary>
        /// dca控制分组gain值和mute值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void GroupValue_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A DCA gain or mute change triggers a redraw, because the controls show the DCA's
            // values while it is linked.
            OutpDatatAndDcaChanged();
        }
        /// <summary>
        /// dsp参数发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Value_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The sender is matched against each field by Equals, using independent checks rather
            // than else-if.
            Tiger.bas.NetData.INotifyValue v = (Tiger.bas.NetData.INotifyValue)sender;
            if (v.Equals(OutputData.Delay_bypass))
                chk_delay.Value = OutputData.Delay_bypass;
            if (v.Equals(OutputData.Equalizer_bypass))
                chk_eq.Value = OutputData.Equalizer_bypass;
            if (v.Equals(OutputData.Invert_disable))
                chk_invert.Value = OutputData.Invert_disable;
            if (v.Equals(OutputData.Limit_bypass))
                chk_lmt.Value = OutputData.Limit_bypass;
            if (v.Equals(OutputData.Xover_bypass))
                chk_xover.Value = OutputData.Xover_bypass;
            if (v.Equals(OutputData.ChanName))
                txt_name.TextValue = OutputData.ChanName.Value;
            // Mute and gain are not copied directly. OutpDatatAndDcaChanged substitutes the DCA's
            // values when the channel is linked.
            if (v.Equals(OutputData.Mute) || v.Equals(OutputData.ChanGain))
                OutpDatatAndDcaChanged();
        }
        /// <summary>
        /// Output的MeterValue值发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MeterValue_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Queued to the dispatcher so it can run from any thread. It is also called directly
            // with null arguments.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // For example, with conf of -60 and 0: a reading of -72 shows -60, 3.2 shows 0,
                // and -12.6 shows -13 because Math.Floor rounds down. meter receives -60, 0 and
                // -12.6 respectively.
                if (OutputData.MeterValue.Value < conf[0])
                {
                    lbl_meter.Text = conf[0].ToString();
                    meter.Value = conf[0];
                }
                else if (OutputData.MeterValue.Value > conf[conf.Count - 1])
                {
                    lbl_meter.Text = conf[conf.Count - 1].ToString();
                    meter.Value = conf[conf.Count - 1];
                }
                else
                {
                    lbl_meter.Text = (Math.Floor((OutputData.MeterValue.Value)) ).ToString();
                    meter.Value = OutputData.MeterValue.Value;
                }
                // meter2 gets the unclamped reading; its range comes from MeterValue's own min and
                // max, set in UpdataParamer.
                this.meter2.Value = OutputData.MeterValue.Value;
            }));
        }
        /// <summary>
        /// 视图绑定的数据对象
        /// </summary>
        public OutputViewData OutputData { get; set; }
        /// <summary>
        /// 刷视图
        /// </summary>
        public override void UpdataParamer()
        {
            chk_mute.Value = OutputData.Mute;
            chk_delay.Value = OutputData.Delay_bypass;
            chk_eq.Value = OutputData.Equalizer_bypass;
            chk_invert.Value = OutputData.Invert_disable;
            chk_lmt.Value = OutputData.Limit_bypass;
            chk_xover.Value = OutputData.Xover_bypass;
            this.txt_name.TextValue = OutputData.ChanName.Value;
            // Clearing the link first detaches any old DCA handlers, so the following lines load
            // the channel's own gain range and value. The lookup below then relinks and queues a
            // redraw from the DCA.
            MyDcaViewData = null;
            slider_gain.Maximum = OutputData.ChanGain.max;
            slider_gain.Minimum = OutputData.ChanGain.min;
            slider_gain.Value = OutputData.ChanGain.Value;
            txt_gain.MaxValue = OutputData.ChanGain.max;
            txt_gain.MinValue = OutputData.ChanGain.min;
            txt_gain.Value = OutputData.ChanGain.Value;
            this.meter2.Maximum = OutputData.MeterValue.max;
            this.meter2.Minimum = OutputData.MeterValue.min;
            // The bar meter uses the configured scale, while meter2 uses the parameter's own
            // range.
            meter.MaxValue = conf[conf.Count - 1];
            meter.MinValue = conf[0];
            MyDcaViewData = GetMyDcaViewData();
            MeterValue_PropertyChanged(null, null);
        }
        #endregion 刷新视图
        
		#region 切换语言
        /// <summary>
        /// 更改菜单栏
        /// </summary>
        public override void LanguageChanged()
        {
            // Headers are set even for the collapsed group and DCA items.
            item_group_del.Header = LanguageString.Language.StrDelGroup[LanguageString.Language.Code];
            item_group.Header = LanguageString.Language.StrAddGroup[LanguageString.Language.Code];
            item_dca.Header = LanguageString.Language.StrAddDCA[LanguageString.Language.Code];
            item_dca_del.Header = LanguageString.Language.StrDelDCA[LanguageString.Language.Code];
            item_copy.Header = LanguageString.Language.StrCopy[LanguageString.Language.Code];
            item_paste.Header = LanguageString.Language.StrPaste[LanguageString.Language.Code];
        }
		#endregion 切换语言
        
		#region 菜单操作
        void Item_Click(object sender, RoutedEventArgs e)
        {
            // Works as in OutputSourceView: the sender picks the event, FlowViewData is the
            // payload, and an event with no subscriber is skipped.
            MenuItem item = (MenuItem)sender;
            if (item.Equals(item_copy))
            {
                if (CopyEvent != null)
                    CopyEvent(this.FlowViewData, null);
            }
            else if (item.Equals(item_paste))
            {
                if (PasteEvent != null)
                    PasteEvent(this.FlowViewData, null);
            }
        }
        #endregion 菜单操作
        
		#region 点击事件
        /// <summary>
        /// 活动点击状态
        /// </summary>
        /// <returns></returns>
        public bool IsMouseOnSlider()
        {
            return slider_gain._IsMouseOver;
        }
        public override void KeyRightUpEvent(Key key)
        {
            // Key handling is delegated entirely to the gain slider.
            slider_gain.KeyRightUpEvent(key);
        }
        public override void KeyLeftDownEvent(Key key)
        {
            slider_gain.KeyLeftDownEvent(key);
        }
        public override void GetBtmSource()
        {
            // Passes the base view's bitmap list to the bar meter for drawing.
            this.meter.BitmapSourceList = base.BtmSource;
        }
        #endregion 点击事件
        
		#region 根据界面的宽度限制文本框宽度
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            // Caps both boxes at 10 units narrower than the view, recomputed each time the view
            // renders, so long names or values cannot widen the strip.
            this.txt_name.MaxWidth = this.ActualWidth - 10;
            this.txt_gain.MaxWidth = this.ActualWidth - 10;
            base.OnRender(drawingContext);
        }
        #endregion 根据界面的宽度限制文本框宽度
		
    }
}
