/*
 * Runs a settings dialog whose radio buttons pick a settings section, with a header label that
 * shows the checked button's text. The constructor's order matters: init fills the shared button
 * list, initEventHandle walks that list to attach handlers, and LanguageChanged then localizes the
 * captions and the label. Closing, either by the close button or when a device logs off, detaches
 * the static DeviceLogoff handler and calls UnBindEvent on the child controls before the window
 * closes.
 */
using System.Collections.Generic;
using VelteTor.Configuration;
using System.Windows;
using Tiger.bas.Manager;
using System.Windows.Controls;
using VelteTor.LanguageString;

namespace VelteTor.Dialogs
{
    /// <summary>
    /// DeviceSetting.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceSetting : winbase
    {
        /// <summary>
        /// Filled by init and then read by initEventHandle and LanguageChanged, so it must be built
        /// before either of them runs.
        /// </summary>
        private List<RadioButton> radioButtons;

        public DeviceSetting()
        {
            InitializeComponent();
            // Must run before initEventHandle, whose loop would otherwise find the list still
            // null.
            init();
            initEventHandle();

            LanguageChanged();
        }


        /// <summary>
        /// 初始化
        /// </summary>
        private void init()
        {
            radioButtons = new List<RadioButton>() { rad_dev, rad_carmera, rad_gpio, rad_scene, rad_serial, rad_user, rad_hotStandBy };
            // This is set before the Checked handlers are attached, so Rad_Checked does not fire
            // here; LanguageChanged fills the label instead.
            rad_user.IsChecked = true;
            foreach (var item in this.radioButtons)
            {
                // With hot standby there are seven visible buttons at 110 each (770); without it,
                // six visible at 130 each (780), so the row keeps roughly the same width.
                item.Width = DeviceConfig.SysConfig.IsHaveHotStandby ? 110 : 130;
            }
            rad_hotStandBy.Visibility = DeviceConfig.SysConfig.IsHaveHotStandby ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 绑定事件
        /// </summary>
        private void initEventHandle()
        {
            btn_close.Click += Btn_close_Click;
            foreach (var item in this.radioButtons)
            {
                item.Checked += Rad_Checked;
            }
            // This is a static event, so it keeps this dialog referenced until Btn_close_Click
            // removes the handler.
            Tiger.bas.Manager.DevManager.DeviceLogoff += DevManager_DeviceLogoff;
        }

        private void DevManager_DeviceLogoff(object sender, NetEventArgs e)
        {
            // Closing from here goes through the close button's path so the unsubscribe and
            // UnBindEvent calls are made as well.
            Btn_close_Click(sender, null);
        }

        private void Rad_Checked(object sender, RoutedEventArgs e)
        {
            lbl_Set.Content = ((RadioButton)sender).Content;
        }

        private void Btn_close_Click(object sender, RoutedEventArgs e)
        {
            Tiger.bas.Manager.DevManager.DeviceLogoff -= DevManager_DeviceLogoff;
            ctrl_scene.UnBindEvent();
            ctrl_serial.UnBindEvent();
            ctrl_user.UnBindEvent();
            ctrl_manage.UnBindEvent();
            Close();
        }

        public void LanguageChanged()
        {
            rad_carmera.Content = LanguageString.Language.StrCameraSet[LanguageString.Language.Code];
            rad_dev.Content = LanguageString.Language.StrDevManagement[LanguageString.Language.Code];
            rad_gpio.Content = LanguageString.Language.StrGPIOSet[LanguageString.Language.Code];
            rad_scene.Content = LanguageString.Language.StrSceneSet[LanguageString.Language.Code];
            rad_serial.Content = LanguageString.Language.Str485[LanguageString.Language.Code];
            rad_user.Content = LanguageString.Language.StrUserSet[LanguageString.Language.Code];
            rad_hotStandBy.Content = LanguageString.Language.StrHotStandBy[LanguageString.Language.Code];
            // After captions are re-localized, the label is refreshed from whichever button is
            // checked so the header matches the new language.
            RadioButton radioSelect = radioButtons.Find((v) => v.IsChecked.Value);
            if (null != radioSelect) lbl_Set.Content = radioSelect.Content;
        }
    }
}
