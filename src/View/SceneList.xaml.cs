/*
 * Shows the device's scenes as a vertical list of Scene controls, rebuilt from preset replies. Two
 * reply shapes arrive through DevManager events, which are subscribed only when the configuration
 * is not OEM. A group preset structure is drawn by UpdateUi and a PresetInfo array by UpdateNewUi.
 * Every row comes from GetScene, and a row's selection change is raised again through
 * SelectedChanged, with the row as sender and null arguments.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using Tiger.bas.Manager;
using VelteTor.CustomControl;
using VelteTor.Dialogs;
using static Tiger.bas.Core.Protocal;
using Tiger.bas.Core;
using VelteTor.Configuration;
using VelteTor.LanguageString;
using Tiger.bas.NetData;

namespace VelteTor.View
{
    /// <summary>
    /// SceneList.xaml 的交互逻辑
    /// </summary>
    public partial class SceneList : UserControl
    {     
        public event EventHandler SelectedChanged;
        /// <summary>
        /// 1-based index of the selected scene, taken from the reply's MsgTag.
        /// </summary>
        public int _curSecenId;
        /// <summary>
        /// Starts at 0xFF and changes only on group preset replies, to the low byte of MsgTag minus
        /// one. A low byte of 0 wraps it to 65535.
        /// </summary>
        public ushort _currentScene = 0xFF;
        private GroupPresetInfoT _groupInfo;
        Dictionary<int, string> _sceneName = new Dictionary<int, string>();

        public SceneList()
        {
            InitializeComponent();
            if (!DeviceConfig.SysConfig.IsOem)
            {
                DevManager.PresetGeted += new EventHandler<NetEventArgs>(DevManager_PresetGeted);
                DevManager.PresetNewGeted += new EventHandler<NetEventArgs>(Dev_PresetNewGeted);
            }
        }

        /// <summary>
        /// Builds a 160 by 30 scene row and hooks its selection event to this list. The lists clear
        /// and recreate rows on every reply rather than reusing them.
        /// </summary>
        public Scene GetScene(int sceneIndex, string sceneName, bool isSelected)
        {
            Scene scene = new Scene();
            scene.SceneIndex = sceneIndex;
            scene.SceneName = sceneName;
            scene.IsSelected = isSelected;
            scene.Margin = new Thickness(0, 2, 0, 2);
            scene.Height = 30;           
            scene.Width = 160;
            scene.SelectedChanged += new EventHandler(Scene_SelectedChanged);
            return scene;
        }

        private void Scene_SelectedChanged(object sender, EventArgs e)
        {
            if (SelectedChanged != null)
                SelectedChanged(sender, null);
        }

        private void DevManager_PresetGeted(object sender, NetEventArgs e)
        {
            // OK and group preset results redraw the list. Read errors and a missing preset file
            // leave it unchanged, and any other result shows an upload-failed message box.
            switch (e.Result)
            {
                case StrCode.TIGER_OK:
                case StrCode.TIGER_GROUP_PRESET:
                    UpdateUi(e);
                    break;
                case StrCode.TIGER_READ_FILE_ERROR:
                case StrCode.TIGER_PRESET_FILE_NOT_EXIST:
                    break;
                default:
                    DialogHelper.MsgBoxHelper(LanguageString.Language.StrUploadScene[LanguageString.Language.Code], LanguageString.Language.StrUploadTopoFailed[LanguageString.Language.Code]);
                    break;
            }
        }
        private void Dev_PresetNewGeted(object sender, NetEventArgs e)
        {
            // Uses the same result handling as DevManager_PresetGeted, but draws the PresetInfo
            // array layout.
            switch (e.Result)
            {
                case StrCode.TIGER_OK:
                case StrCode.TIGER_GROUP_PRESET:
                    UpdateNewUi(e);
                    break;
                case StrCode.TIGER_READ_FILE_ERROR:
                case StrCode.TIGER_PRESET_FILE_NOT_EXIST:
                    break;
                default:
                    DialogHelper.MsgBoxHelper(LanguageString.Language.StrUploadScene[LanguageString.Language.Code], LanguageString.Language.StrUploadTopoFailed[LanguageString.Language.Code]);
                    break;
            }
        }

        public void UpdateUi(NetEventArgs e)
        {        
            // Clears the list before drawing; when Result is not TIGER_GROUP_PRESET the loop uses
            // the group info kept from an earlier reply, and the list stays empty if no such
            // reply came first.
            this.pnl_scene.Children.Clear();
            if (e.Result == StrCode.TIGER_GROUP_PRESET)
            {
                _groupInfo = (GroupPresetInfoT)e.Obj;
                // For example, MsgTag 0x0103 keeps the low byte 3, so _currentScene becomes 2 and
                // _curSecenId becomes 3.
                _currentScene = (ushort)(e.MsgTag & 0xff);
                _currentScene--;
            }
            _curSecenId = (ushort)(e.MsgTag & 0xff);
            if (_groupInfo == null)
                return;

            // Starts at 1, so PresetInfo[0] is never listed. Each remaining entry keeps its array
            // index as its scene number, the entry equal to _curSecenId is selected, and names are
            // cut at the first NUL.
            for (int i = 1; i < _groupInfo.PresetInfo.Length; i++)
            {
                string presetName = _groupInfo.PresetInfo[i].PresetHeader.PresetStr;
                int index = presetName.IndexOf('\0');
                if (index >= 0)
                    presetName = presetName.Remove(index);
                Scene scene = GetScene(i, presetName, _curSecenId == i);
                this.pnl_scene.Children.Add(scene);
            }            

        }

        /// <summary>
        /// Unlike UpdateUi, this lists every array entry, numbered from 1, and leaves _groupInfo
        /// untouched. MsgTag is taken whole as the 1-based selection: MsgTag 2 selects the second
        /// entry, and 0 selects nothing. e.Obj must be a PresetInfo array or the cast throws.
        /// </summary>
        public void UpdateNewUi(NetEventArgs e)
        {
            PresetInfo[] pInfo = (PresetInfo[])e.Obj;
            _curSecenId = e.MsgTag;
            this.pnl_scene.Children.Clear();
            for (int i = 0; i < pInfo.Length; i++)
            {              
                string presetName = Encoding.UTF8.GetString(pInfo[i].PresetName);
                int index = presetName.IndexOf('\0');
                if (index >= 0)
                    presetName = presetName.Remove(index);
               
                Scene scene = GetScene(i + 1, presetName, _curSecenId - 1 == i);
                this.pnl_scene.Children.Add(scene);
            }
        }

        public void LanguageChanged()
        {
            lbl_list.Content = LanguageString.Language.StrSceneList[LanguageString.Language.Code];
        }
    }
}
