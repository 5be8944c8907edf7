/*
 * WPF user control that lists the scenes (presets) stored on the connected device and lets the
 * user add, rename, delete, load, save, reset, import and export them. Button handlers act on the
 * record in Currscene and either call DevManager.CurrentPresetInfo or send a PresetInfo command
 * with SendData. Replies come back later as DevManager events, and their handlers rebuild or edit
 * scenesList and pnl_scene. The constructor subscribes those events before it asks for the preset
 * list, so the first reply can fill the panel. scenesList, pnl_scene and Currscene are shared by
 * every handler and must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Win32;
using Tiger.bas.Core;
using Tiger.bas.Manager;
using Tiger.bas.Configuration;
using static Tiger.bas.Core.Protocal;

namespace VelteTor.ThemeControl
{
    /// <summary>
    /// Interaction logic for SceneSetting.xaml
    /// </summary>
    public partial class SceneSetting : UserControl
    {
        /// <summary>
        /// Holds the same SceneRecord objects as pnl_scene.Children, in the same order, so that
        /// name checks and selection can walk one list while the panel shows them.
        /// </summary>
        private List<SceneRecord> scenesList = new List<SceneRecord>();
        /// <summary>
        /// Scene number taken from the last list reply; UpdateUi keeps only the low byte, while
        /// UpdateNewUi stores the whole MsgTag.
        /// </summary>
        private int _curSecenId = 0;
        /// <summary>
        /// Starts at 0xff and is set only by ONLY_APPEND_OK replies in UpdateUi, which store the
        /// reply's scene number minus one.
        /// </summary>
        private ushort _currentScene = 0xff;

        /// <summary>
        /// Eight localized fallback names, built once in the constructor; UpdateUi uses entry i - 1
        /// for a slot i whose name is empty.
        /// </summary>
        private string[] _sceneDefaultName;

        //场景的名字
        private Dictionary<int, string> _sceneName = new Dictionary<int, string>();

        /// <summary>
        /// Record the buttons act on; null until a record is selected or added as default, and
        /// every button handler except add, restore and the file import returns or does nothing
        /// while it is null.
        /// </summary>
        SceneRecord Currscene = null;

        /// <summary>
        /// Kept between replies: an ALL_OK list reply does not replace it, so UpdateUi then redraws
        /// from the previous ONLY_APPEND_OK payload.
        /// </summary>
        private GroupPresetInfoT _groupInfo;

        //恢复出厂后载入场景0
        private bool isResetToLoadTopo = false;

        public SceneSetting()
        {
            // Must run first, because the caption and event code below uses the XAML buttons and
            // panel it creates.
            InitializeComponent();

            //系统默认场景名字
            _sceneDefaultName = new string[] { LanguageString.Language.StrScene1[LanguageString.Language.Code], 
                                            LanguageString.Language.StrScene2[LanguageString.Language.Code],
                                            LanguageString.Language.StrScene3[LanguageString.Language.Code], 
                                            LanguageString.Language.StrScene4[LanguageString.Language.Code], 
                                            LanguageString.Language.StrScene5[LanguageString.Language.Code],
                                            LanguageString.Language.StrScene6[LanguageString.Language.Code], 
                                            LanguageString.Language.StrScene7[LanguageString.Language.Code], 
                                            LanguageString.Language.StrScene8[LanguageString.Language.Code]};

            //场景，load,delete,add，rename
            ChangedLanguage();

            UnBindEvent();//防止重复绑定

            BindEvent();//绑定事件

            // The button wiring is separate from BindEvent, so UnBindEvent detaches only device
            // events and leaves the buttons connected.
            initEventHandle();

            //获取当前选中的场景信息
            if (DevManager.CurrentPresetInfo != null)
                DevManager.CurrentPresetInfo.GetPresetList(); //获取当前选中的场景信息
        }

        /// <summary>
        /// 设计文件控件事件处理
        /// </summary>
        private void initEventHandle()
        {
            btn_add.Click += new RoutedEventHandler(Btn_add_Click);//添加新场景
            btn_delete.Click += new RoutedEventHandler(Btn_delete_Click);//删除当前场景
            btn_modify.Click += new RoutedEventHandler(Btn_modify_Click);//场景改名
            btn_UpLoad.Click += new RoutedEventHandler(Btn_downLoad_Click);//上载场景
            btn_load.Click += new RoutedEventHandler(Btn_load_Click);
            btn_saveAs.Click += new RoutedEventHandler(Btn_saveAs_Click);
            btn_save.Click += new RoutedEventHandler(Btn_save_Click);
            btn_reset.Click += new RoutedEventHandler(Btn_reset_Click);
            btn_restore.Click += new RoutedEventHandler(Btn_restore_Click);
        }


        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        private void Btn_restore_Click(object sender, RoutedEventArgs e)
        {
            // Without a current device nothing is sent; otherwise the restore request for the
            // whole device goes to DevManager.Ip, and the reply arrives through TopoRecoveredAll.
            if (DevManager.CurrentDevice != null)
            {                
                // The reply is handled by PresetManager_TopoRecovered, which reloads the default
                // topology.
                Tiger.bas.Manager.DevManager.RecoverAllTopo(Tiger.bas.Manager.DevManager.Ip);
            }
        }

      
        /// <summary>
        /// 关联关系:恢复某场景到出厂设置，重新载入
        /// </summary>
        private void Btn_reset_Click(object sender, RoutedEventArgs e)
        {
            // Stays -1 when nothing is selected, so no command is sent.
            int sceneid = -1;
            if (Currscene != null)
            {
                sceneid = Convert.ToInt32(Currscene.ID);
                if (sceneid >= 0)
                {
                    // Set before the request goes out; PresetManager_TopoAnalysised reads it to
                    // know it must reload this scene, then clears it.
                    isResetToLoadTopo = true;
                    PresetInfo info = new PresetInfo();
                    info.PresetIndex = (ushort)sceneid;

                    // Only PresetIndex is filled in; the reset command identifies the scene by
                    // that index alone.
                    SendData(DevManager.Ip, info, EInfoType.InfoDSP, (byte)EInfoDSP.SetFactoryPreset, 0x00, 0, (ushort)1);
                }
            }
        }

        /// <summary>
        /// 保存，覆盖当前行为
        /// </summary>
        private void Btn_save_Click(object sender, RoutedEventArgs e)
        {
            if (Currscene == null)
                return;
            // Convert.ToInt32 throws on an ID that is not numeric; IDs made here come from
            // PresetIndex.ToString(), so they are always non-negative numbers.
            int sceneid = Convert.ToInt32(Currscene.ID);
            if (sceneid >= 0)
                DevManager.CurrentPresetInfo.SaveAsTopo(sceneid);//覆盖场景信息
        }

        /// <summary>
        /// 场景另存为
        /// </summary>
        private void Btn_saveAs_Click(object sender, RoutedEventArgs e)
        {
            int sceneid = -1;
            if (Currscene != null)
            {
                sceneid = Convert.ToInt32(Currscene.ID);
                if (sceneid >= 0)
                {
                    SaveFileDialog fileDialog = new SaveFileDialog();
                    // Filter index 1 is .dat and index 2 is .sap; the extension of the chosen
                    // name, not the filter, decides what happens below.
                    fileDialog.Filter = "(*.dat)|*.dat|(*.sap)|*.sap";                    
                    if (fileDialog.ShowDialog() == true)
                    {
                        // A .sap export first overwrites the device copy of the scene, the same as
                        // pressing Save, so the file contains the current edits.
                        if (fileDialog.FileName.EndsWith(".sap"))//先保存到设备中
                        {
                            Btn_save_Click(btn_save, null);
                        }
                        // EndsWith here is case-sensitive, so a name such as "A.DAT" matches
                        // neither branch and nothing is written.
                        if (fileDialog.FileName.EndsWith(".dat") || fileDialog.FileName.EndsWith(".sap"))
                            DevManager.CurrentPresetInfo.Download(0, sceneid, fileDialog.FileName);//下载到电脑文件中
                    }
                }
            }
        }

        /// <summary>
        /// 加载场景
        /// </summary>
        private void Btn_load_Click(object sender, RoutedEventArgs e)
        {
            if (Currscene == null)
                return;
            int sceneid = Convert.ToInt32(Currscene.ID);
            // Only the load request is sent here; the result comes back through TopoLoaded.
            if (sceneid >= 0)
                DevManager.CurrentPresetInfo.LoadTopo(sceneid);//加载场景
            // Runs even when the ID is negative, clearing the modified flag after any click on a
            // selected scene.
            ParmControl.ParamModified = false;
        }

        /// <summary>
        /// 上载场景
        /// </summary>
        private void Btn_downLoad_Click(object sender, RoutedEventArgs e)
        {
            // The import needs a target scene, so with nothing selected the file dialog is never
            // shown.
            if (Currscene == null)
                return;
            // Any exception from the ID conversion, the dialog or the import is caught below and
            // shown as an invalid-data message.
            try
            {
                int scenceid = -1;
                scenceid = Convert.ToInt32(Currscene.ID);
                if (scenceid >= 0)
                {
                    OpenFileDialog fileDialog = new OpenFileDialog();
                    fileDialog.Filter = "(*.dat)|*.dat|(*.sap)|*.sap";
                    // The file is imported into the selected scene, with
                    // BasicConfig.ModuleInfo.TopoKey passed along; the result comes back through
                    // TopoUpLoaded.
                    if (fileDialog.ShowDialog() == true)
                        if (fileDialog.FileName.EndsWith(".dat") || fileDialog.FileName.EndsWith(".sap"))
                            DevManager.CurrentPresetInfo.UpLoad(scenceid, fileDialog.FileName, BasicConfig.ModuleInfo.TopoKey);
                }
            }
            catch
            {
                Dialogs.DialogHelper.MsgBoxHelper(LanguageString.Language.StrSceneSet[LanguageString.Language.Code], LanguageString.Language.StrErrorData[LanguageString.Language.Code]);
            }
        }

        /// <summary>
        /// 场景改名
        /// </summary>
        private void Btn_modify_Click(object sender, RoutedEventArgs e)
        {
            if (Currscene == null)
                return;

            // The dialog gets the current name and ID for display; the last argument false puts it
            // in rename mode.
            VelteTor.Dialogs.AddScene addScene1 = new Dialogs.AddScene(LanguageString.Language.StrSceneSet[LanguageString.Language.Code], Currscene.SceneName, Currscene.ID, false);//false代表改名
            Dialogs.DialogHelper.ShowDialog(addScene1);//修改场景名
            // When the dialog is cancelled, nothing is sent and the list is not requested again.
            if (addScene1.Result)
            {
                if (string.IsNullOrEmpty(addScene1.NewSceneName))
                    Dialogs.DialogHelper.MsgBoxHelper(LanguageString.Language.StrSceneSet[LanguageString.Language.Code], LanguageString.Language.StrSceneNameEmpty[LanguageString.Language.Code]);
                else
                {
                    // The check is an exact, case-sensitive match against every record, the one
                    // being renamed included, so keeping the same name is reported as a duplicate.
                    bool isrepeat = false;
                    foreach (SceneRecord record in scenesList)
                    {
                        if (record.SceneName.Equals(addScene1.NewSceneName))
                        {
                            isrepeat = true;
                            break;
                        }
                    }
                    if (isrepeat)
                        Dialogs.DialogHelper.MsgBoxHelper(LanguageString.Language.StrSceneSet[LanguageString.Language.Code], LanguageString.Language.StrSceneNameRepeat[LanguageString.Language.Code]);
                    else
                    {
                        // The name goes out twice: once through CurrentPresetInfo.SetName with the
                        // scene's default flag as 1 or 0, and once as a 16-byte PresetName through
                        // SetPresetName.
                        DevManager.CurrentPresetInfo.SetName(Int32.Parse(Currscene.ID), addScene1.NewSceneName, (byte)(Currscene.IsDefault ? 1 : 0), 0);
                        PresetInfo info = new PresetInfo();
                        info.PresetIndex = Convert.ToUInt16(Currscene.ID);
                        info.PresetName = Dialogs.DialogHelper.StringToBytes(16, addScene1.NewSceneName);
                        SetPresetName(info);
                    }
                }
                // The full list is asked for again after every confirmed dialog, errors included,
                // so the panel is redrawn from the device's reply.
                DevManager.CurrentPresetInfo.GetPresetList();
            }
            
        }

        /// <summary>
        /// 删除场景
        /// </summary>
        private void Btn_delete_Click(object sender, RoutedEventArgs e)
        {
            if (Currscene == null)
                return;
            // Only the index is set; the delete reply is handled by Dev_PresetNewDeleted.
            PresetInfo info = new PresetInfo();
            info.PresetIndex = Convert.ToUInt16(Currscene.ID);
            SendData(DevManager.Ip, info, EInfoType.InfoDSP, (byte)EInfoDSP.GetPresetDelete, 0x00, 0, 1);
            // The list is requested right after the delete command, so the delete reply and the
            // list reply can both change the panel.
            DevManager.CurrentPresetInfo.GetPresetList();
        }

        /// <summary>
        /// 新加场景
        /// </summary>
        private void Btn_add_Click(object sender, RoutedEventArgs e)
        {
            // Empty name and ID plus true put the dialog in create mode.
            VelteTor.Dialogs.AddScene addScene = new Dialogs.AddScene(LanguageString.Language.StrSceneSet[LanguageString.Language.Code], "", "", true);
            Dialogs.DialogHelper.ShowDialog(addScene);//新建场景

            if (addScene.Result)
            {
                if (string.IsNullOrEmpty(addScene.NewSceneName))
                    Dialogs.DialogHelper.MsgBoxHelper(LanguageString.Language.StrSceneSet[LanguageString.Language.Code], LanguageString.Language.StrSceneNameEmpty[LanguageString.Language.Code]);
                else
                {
                    bool isrepeat = false;
                    foreach (SceneRecord record in scenesList)
                    {
                        if (record.SceneName.Equals(addScene.NewSceneName))
                        {
                            isrepeat = true;
                            break;
                        }
                    }
                    if (isrepeat)
                        Dialogs.DialogHelper.MsgBoxHelper(LanguageString.Language.StrSceneSet[LanguageString.Language.Code], LanguageString.Language.StrSceneNameRepeat[LanguageString.Language.Code]);
                    else
                        AddSceneCmd(addScene.NewSceneName);
                }
            }
            // The list is requested again even when the dialog was cancelled.
            DevManager.CurrentPresetInfo.GetPresetList();
        }

        /// <summary>
        /// 添加场景命令
        /// </summary>
        /// <param name="sceneName"></param>
        private void AddSceneCmd(string sceneName)
        {
            PresetInfo info = new PresetInfo();

            // Length is measured in UTF-8 bytes, not characters: "Scene01" is 7 bytes and passes,
            // while six CJK characters take 18 bytes and are rejected.
            byte[] scene = Encoding.UTF8.GetBytes(sceneName);

            // The limit is 15 bytes at most, so at least one trailing zero always stays in the
            // 16-byte field to end the name.
            if (scene.Length >= 16)
            {
                Dialogs.DialogHelper.MsgBoxHelper(LanguageString.Language.StrSceneSet[LanguageString.Language.Code], LanguageString.Language.StrSceneNameLenError[LanguageString.Language.Code]);
                return;
            }
            // A fresh array is all zeros; after copying "Scene01", bytes 7 to 15 stay 0.
            info.PresetName = new byte[16];
            Array.ConstrainedCopy(scene, 0, info.PresetName, 0, scene.Length);

            // No PresetIndex is set, so the device chooses the new slot; its reply arrives through
            // PresetNewAdded.
            SendData(DevManager.Ip, info, EInfoType.InfoDSP, (byte)EInfoDSP.SetPresetNew, 0x00, 0, (ushort)1);
        }

        /// <summary>
        /// 解绑
        /// </summary>
        public void UnBindEvent()
        {
            // Removal matches each handler by method and by this instance, so only this control's
            // subscriptions are removed; the owner can call this to release the control from
            // DevManager's events.
            DevManager.PresetGeted -= new EventHandler<NetEventArgs>(PresetManager_PresetGeted);
            DevManager.TopoUpLoaded -= new EventHandler<NetEventArgs>(PresetManager_TopoUpLoaded);
            DevManager.TopoDownLoaded -= new EventHandler<NetEventArgs>(PresetManager_TopoDownLoaded);
            DevManager.TopoLoaded -= new EventHandler<NetEventArgs>(PresetManager_TopoLoaded);
            DevManager.TopoRecovered -= new EventHandler<NetEventArgs>(PresetManager_TopoRecovered);
            // TopoRecoveredAll shares its handler with TopoRecovered, so both must be removed.
            DevManager.TopoRecoveredAll -= new EventHandler<NetEventArgs>(PresetManager_TopoRecovered);

            DevManager.PresetNewGeted -= new EventHandler<NetEventArgs>(Dev_PresetNewGeted);
            DevManager.PresetNewAdded -= new EventHandler<NetEventArgs>(Dev_PresetNewAdded);
            DevManager.PresetNewDeleted -= new EventHandler<NetEventArgs>(Dev_PresetNewDeleted);
            DevManager.PresetSetName -= new EventHandler<NetEventArgs>(Dev_PresetSetName);
            DevManager.PresetSetDef -= new EventHandler<NetEventArgs>(Dev_PresetSetDef);
            DevManager.PresetNameSeted -= new EventHandler<NetEventArgs>(DevManager_PresetNameSeted);
            
        }

        /// <summary>
        /// 绑定
        /// </summary>
        private void BindEvent()
        {
            // Each line pairs with a removal in UnBindEvent; a new subscription added here needs
            // its removal there too.
            DevManager.PresetGeted += new EventHandler<NetEventArgs>(PresetManager_PresetGeted);
            DevManager.TopoUpLoaded += new EventHandler<NetEventArgs>(PresetManager_TopoUpLoaded);//上传场景
            DevManager.TopoDownLoaded += new EventHandler<NetEventArgs>(PresetManager_TopoDownLoaded);//下载场景
            DevManager.TopoLoaded += new EventHandler<NetEventArgs>(PresetManager_TopoLoaded);//加载场景
            DevManager.TopoRecovered += new EventHandler<NetEventArgs>(PresetManager_TopoRecovered);
            // Restoring one scene and restoring everything lead to the same reload of the default
            // topology.
            DevManager.TopoRecoveredAll += new EventHandler<NetEventArgs>(PresetManager_TopoRecovered);

            DevManager.PresetNewGeted += new EventHandler<NetEventArgs>(Dev_PresetNewGeted);
            DevManager.PresetNewAdded += new EventHandler<NetEventArgs>(Dev_PresetNewAdded);
            DevManager.PresetNewDeleted += new EventHandler<NetEventArgs>(Dev_PresetNewDeleted);
            DevManager.PresetSetName += new EventHandler<NetEventArgs>(Dev_PresetSetName);
            DevManager.PresetSetDef += new EventHandler<NetEventArgs>(Dev_PresetSetDef);
            DevManager.PresetNameSeted += new EventHandler<NetEventArgs>(DevManager_PresetNameSeted);

           
        }

        /// <summary>
        /// Completes the reset started in Btn_reset_Click: when the flag is set, it clears it and
        /// reloads the scene that is still selected.
        /// </summary>
        void PresetManager_TopoAnalysised(object sender, NetEventArgs e)
        {
            if (isResetToLoadTopo)
            {
                isResetToLoadTopo = false;
                // Sending to the device is switched off while the scene loads and switched back on
                // afterwards.
                DevManager.CurrentVertex.IsSendToDevice = false;
                DevManager.CurrentPresetInfo.LoadTopo(Int32.Parse(Currscene.ID));
  
                // Cleared the same way as in Btn_load_Click, so the reloaded scene is not shown as
                // edited.
                ParmControl.ParamModified = false;
                DevManager.CurrentVertex.IsSendToDevice = true;
            }
        }

        void DevManager_PresetNameSeted(object sender, NetEventArgs e)
        {
        }

        void Dev_PresetSetDef(object sender, NetEventArgs e)
        {
            // Only the two success codes act; CHECK_ERROR and UNKNOW_ERROR are ignored, and any
            // other code also falls through silently.
            switch (e.Result)
            {
                case StrCode.ALL_OK:
                case StrCode.ONLY_APPEND_OK:
                    {
                        PresetInfo info = (PresetInfo)e.Obj;
                        string scenceid = info.PresetIndex.ToString();
                        if (Currscene != null)
                        {
                            // The scene loaded is the one in the reply's PresetIndex, not
                            // Currscene's ID; Currscene only has to exist.
                            int sceneid = Convert.ToInt32(scenceid);
                            if (sceneid >= 0)
                                DevManager.CurrentPresetInfo.LoadTopo(sceneid);//加载场景
                        }
                        break;
                    }
                case StrCode.CHECK_ERROR:
                case StrCode.UNKNOW_ERROR:
                    {
                        break;
                    }
            }
        }

        void Dev_PresetSetName(object sender, NetEventArgs e)
        {
            switch (e.Result)
            {
                case StrCode.ALL_OK:
                case StrCode.ONLY_APPEND_OK:
                    {
                        PresetInfo info = (PresetInfo)e.Obj;

                        string scenceid = info.PresetIndex.ToString();

                        if (Currscene != null)
                        {
                            // The position of the first NUL is found after Trim, which removes
                            // white space but not '\0'.
                            int name = Encoding.UTF8.GetString(info.PresetName).Trim().IndexOf('\0');//去除字符串中\0的影响
                            string str = Encoding.UTF8.GetString(info.PresetName).Trim();
                            // A name that begins with NUL (position 0) is left whole, and without
                            // a NUL the full decoded text is kept.
                            if (name > 0)
                                str = str.Remove(name);
                            // Only the selected record is renamed locally, whatever index the
                            // reply carries.
                            Currscene.SceneName = str;
                        }
                        break;
                    }
                case StrCode.CHECK_ERROR:
                case StrCode.UNKNOW_ERROR:
                    {
                        break;
                    }
            }
        }

        void Dev_PresetNewDeleted(object sender, NetEventArgs e)
        {
            switch (e.Result)
            {
                case StrCode.ALL_OK:
                case StrCode.ONLY_APPEND_OK:
                    {
                        // The reply's index is read into id, but the record removed is Currscene,
                        // from both the list and the panel, so the two stay matched.
                        PresetInfo info = (PresetInfo)e.Obj;

                        string id = info.PresetIndex.ToString();
                        if (Currscene != null)
                        {
                            scenesList.Remove(Currscene);
                            pnl_scene.Children.Remove(Currscene);
                        }
                        break;
                    }
                case StrCode.CHECK_ERROR:
                case StrCode.UNKNOW_ERROR:
                    {
                        break;
                    }
            }
        }

        void Dev_PresetNewAdded(object sender, NetEventArgs e)
        {
            switch (e.Result)
            {
                case StrCode.ALL_OK:
                case StrCode.ONLY_APPEND_OK:
                    {
                        PresetInfo info = (PresetInfo)e.Obj;
                        // The scene ID is taken from the returned PresetInfo, not from e.MsgTag.
                        int id = info.PresetIndex;//场景id,e.MsgTag是789的问题，显示不了场景，所以使用info的MsgTag
                        string sceneName = Encoding.UTF8.GetString(info.PresetName);
                        // Any non-zero DefaultStartUp counts as true, and AddScene then selects
                        // the new record and makes it Currscene.
                        bool isdefault = Convert.ToBoolean(info.DefaultStartUp);
                        int IndexEnd = sceneName.IndexOf('\0');
                        // Cuts the name at its first NUL; as elsewhere, a NUL at position 0 leaves
                        // the string unchanged.
                        if (IndexEnd > 0)
                            sceneName = sceneName.Remove(IndexEnd);
                        AddScene(id.ToString(), sceneName, isdefault);//加入场景
                        break;
                    }
                case StrCode.CHECK_ERROR:
                case StrCode.UNKNOW_ERROR:
                    {
                        break;
                    }
            }
        }

        private void Dev_PresetNewGeted(object sender, NetEventArgs e)
        {
            switch (e.Result)
            {
                case StrCode.ALL_OK:
                case StrCode.ONLY_APPEND_OK:
                    {
                        UpdateNewUi(e); //显示
                        break;
                    }
                case StrCode.CHECK_ERROR:
                case StrCode.UNKNOW_ERROR:
                    break;

                // Result codes other than the four listed show the upload-failed message; the two
                // error codes pass silently.
                default:
                    Dialogs.DialogHelper.MsgBoxHelper(LanguageString.Language.StrSceneSet[LanguageString.Language.Code], LanguageString.Language.StrUploadTopoFailed[LanguageString.Language.Code]);
                    break;
            }
        }

        private void PresetManager_PresetGeted(object sender, NetEventArgs e)
        {
            switch (e.Result)
            {
                case StrCode.ALL_OK:
                case StrCode.ONLY_APPEND_OK:
                    {
                        // UpdateUi clears and redraws the whole panel on either success code.
                        UpdateUi(e); //显示
                        break;
                    }
                case StrCode.CHECK_ERROR:
                case StrCode.UNKNOW_ERROR:
                    break;

                default:
                    Dialogs.DialogHelper.MsgBoxHelper(LanguageString.Language.StrSceneSet[LanguageString.Language.Code], LanguageString.Language.StrUploadTopoFailed[LanguageString.Language.Code]);
                    break;
            }
        }

        private void PresetManager_TopoUpLoaded(object sender, NetEventArgs e)
        {
            switch (e.Result)
            {
                // ONLY_APPEND_OK is not listed here, so it reaches the default branch and shows
                // the failure message, unlike in TopoLoaded.
                case StrCode.ALL_OK:
                    break;
                case StrCode.CHECK_ERROR:
                case StrCode.UNKNOW_ERROR:
                    break;

                default:
                    Dialogs.DialogHelper.MsgBoxHelper(LanguageString.Language.StrSceneSet[LanguageString.Language.Code], LanguageString.Language.StrUploadTopoFailed[LanguageString.Language.Code]);
                    break;
            }
        }

        void PresetManager_TopoRecovered(object sender, NetEventArgs e)
        {
            // Runs for every result code, since e.Result is not checked.
            DevManager.CurrentVertex.LoadDefaultTopo();
        }

        private void PresetManager_TopoDownLoaded(object sender, NetEventArgs e)
        {
            switch (e.Result)
            {
                case StrCode.ALL_OK:
                    break;
                case StrCode.CHECK_ERROR:
                case StrCode.UNKNOW_ERROR:
                    break;

                default:
                    // BLoadTopo decides which of two failure messages is shown for a download
                    // error.
                    if (DevManager.BLoadTopo)
                        Dialogs.DialogHelper.MsgBoxHelper(LanguageString.Language.StrSceneSet[LanguageString.Language.Code], LanguageString.Language.StrDspLoadTopoFailed[LanguageString.Language.Code]);
                    else
                        Dialogs.DialogHelper.MsgBoxHelper(LanguageString.Language.StrSceneSet[LanguageString.Language.Code], LanguageString.Language.StrDownLoadTopoFailed[LanguageString.Language.Code]);
                    break;
            }
        }

        private void PresetManager_TopoLoaded(object sender, NetEventArgs e)
        {
            switch (e.Result)
            {
                // Success needs no action here; the scene list is not refreshed after a load.
                case StrCode.ALL_OK:
                case StrCode.ONLY_APPEND_OK:
                    break;
                case StrCode.CHECK_ERROR:
                case StrCode.UNKNOW_ERROR:
                    break;

                default:
                    if (DevManager.BLoadTopo)
                        Dialogs.DialogHelper.MsgBoxHelper(LanguageString.Language.StrSceneSet[LanguageString.Language.Code], LanguageString.Language.StrUploadTopoFailed[LanguageString.Language.Code]);
                    else
                        Dialogs.DialogHelper.MsgBoxHelper(LanguageString.Language.StrSceneSet[LanguageString.Language.Code], LanguageString.Language.StrDownLoadTopoFailed[LanguageString.Language.Code]);
                    break;
            }
        }

        /// <summary>
        /// 初始化维护的各个场景UI
        /// </summary>
        public void UpdateUi(NetEventArgs e)
        {
            // The list and the panel are both emptied, so they stay in step.
            scenesList.Clear();
            pnl_scene.Children.Clear();

            if (e.Result == StrCode.ONLY_APPEND_OK)
            {
                // Only this result code carries a new GroupPresetInfoT; on ALL_OK, _groupInfo from
                // an earlier reply is reused and must already be set.
                _groupInfo = (GroupPresetInfoT)e.Obj;
                // Example: MsgTag 0x0103 gives 3, the decrement stores 2, and the comparison below
                // adds 1 back, so the scene with index 3 is selected.
                _currentScene = (ushort)(e.MsgTag & 0xff);
                _currentScene--;//从上位机发获取信息命令时，设备端当前场景号++
            }

            _curSecenId = (ushort)(e.MsgTag & 0xff);

            // Slot 0 is skipped; slot i falls back to _sceneDefaultName[i - 1], so at most eight
            // named slots after slot 0 have a fallback, and a ninth would index past the array.
            for (int i = 1; i < _groupInfo.PresetInfo.Length; i++)
            {                
                int id = _groupInfo.PresetInfo[i].PresetIndex;
                //读出数据会带上一个"Tiger.bas.Core.GroupPresetInfoT"
                string sceneName = _groupInfo.PresetInfo[i].PresetHeader.PresetStr;//场景名字
                bool isdefault = Convert.ToBoolean(_groupInfo.PresetInfo[i].DefaultStartUp);   //   场景是否被默认启动                 
                int IndexEnd = sceneName.IndexOf('\0');
                // Here a NUL at position 0 also cuts the name, leaving it empty, which brings in
                // the fallback name below.
                if (IndexEnd >= 0)
                    sceneName=sceneName.Remove(IndexEnd);                
                if(string.IsNullOrEmpty(sceneName))//名字为空                                   
                    sceneName=_sceneDefaultName[i - 1];//取预设存的默认名字      
                 
                // The bool sent as isdefault here means "current scene", so the current record
                // starts selected and becomes Currscene.
                AddScene(id.ToString(), sceneName, _currentScene +1== ((ushort)id));//判断是否为当前场景        
            }
            // With exactly one scene it is selected, even when the reply marked none as current.
            if (scenesList.Count == 1)
                Scene_SelectedChanged(scenesList[0], null);
        }

        /// <summary>
        /// 增加场景
        /// </summary>      
        private void AddScene(string id, string sceneName, bool isdefault)
        {
            SceneRecord a = GetScene(id, sceneName, isdefault);
            scenesList.Add(a);
            pnl_scene.Children.Add(a);
            // Each record is selected only when it is the default; with several defaults,
            // Currscene ends up as the last one added.
            a.IsSelected = isdefault;//选中默认场景
            if (isdefault)
                Currscene = a; //选中场景         
        }

        private SceneRecord GetScene(string id, string sceneName, bool isdefault)
        {
            SceneRecord record = new SceneRecord(id, sceneName, isdefault);
            // Every record reports clicks to Scene_SelectedChanged, which keeps only one record
            // selected.
            record.SelectedChanged += new EventHandler(Scene_SelectedChanged);
            return record;
        }

        private void Scene_SelectedChanged(object sender, EventArgs e)//背景变化,只有一个场景是选中状态
        {
            // Also called directly, with a null EventArgs, to select the only scene after a
            // rebuild.
            Currscene = (SceneRecord)sender;

            foreach (SceneRecord scene in scenesList)
                scene.IsSelected = Currscene.ID == scene.ID;
        }

        /// <summary>
        /// 新建时更新场景
        /// </summary>
        public void UpdateNewUi(NetEventArgs e)
        {
            scenesList.Clear();
            pnl_scene.Children.Clear();

            PresetInfo[] info = (PresetInfo[])e.Obj;
            // The whole MsgTag is stored here, with no low-byte mask as in UpdateUi, and compared
            // directly with each PresetIndex.
            _curSecenId = e.MsgTag;//id
            // Unlike UpdateUi, this starts at element 0 and uses no fallback names, so an empty
            // name stays empty.
            for (int i = 0; i < info.Length; i++)
            {
                int id = info[i].PresetIndex;//场景id
                string sceneName = Encoding.UTF8.GetString(info[i].PresetName);//场景名字
                bool isCurscene = Convert.ToBoolean(info[i].PresetIndex == _curSecenId);                //判断是否为选中的场景
                //读出数据会带上一个"Tiger.bas.Core.GroupPresetInfoT"
                int IndexEnd = sceneName.IndexOf('\0');
                if (IndexEnd > 0)
                    sceneName = sceneName.Remove(IndexEnd);

                AddScene(id.ToString(), sceneName, isCurscene);//给场景初始化起名字
            }
            if (scenesList.Count == 1)
                Scene_SelectedChanged(scenesList[0], null);
        }

        /// <summary>
        /// 改变语言
        /// </summary>
        private void ChangedLanguage()
        {
            // Captions come from the LanguageString tables at LanguageString.Language.Code; this
            // runs only from the constructor, so later language changes are not shown until the
            // control is built again.
            lbl_default.Content = LanguageString.Language.StrDefaultStartup[LanguageString.Language.Code];
            lbl_sceneName.Content = LanguageString.Language.StrSceneName[LanguageString.Language.Code];//场景名字
            btn_add.Content = LanguageString.Language.StrNew[LanguageString.Language.Code];
            btn_delete.Content = LanguageString.Language.StrDelete[LanguageString.Language.Code];
            btn_UpLoad.Content = LanguageString.Language.StrUploadScene[LanguageString.Language.Code];
            btn_load.Content = LanguageString.Language.StrLoadScene[LanguageString.Language.Code];
            btn_modify.Content = LanguageString.Language.StrRename[LanguageString.Language.Code];

            btn_restore.Content = LanguageString.Language.StrRestore[LanguageString.Language.Code];
            btn_reset.Content = LanguageString.Language.StrReconver[LanguageString.Language.Code];
            btn_save.Content = LanguageString.Language.StrSave[LanguageString.Language.Code];
            btn_saveAs.Content = LanguageString.Language.StrSaveAsScene[LanguageString.Language.Code];
        }
    }
}
