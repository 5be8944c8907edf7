namespace VelteTor.LanguageString
{
    /// <summary>
    /// The UI strings: one array per key, indexed by Code (0 = zh-CN, 1 = en-US, as in Cultures).
    /// </summary>
    public static class Language
    {
        /// <summary>The language names SysConfig.Language may hold, in the order of every table.</summary>
        public static readonly string[] Cultures = { "zh-CN", "en-US" };

        /// <summary>Index of the current language in Cultures.</summary>
        public static int Code;

        // Common buttons and captions
        public static readonly string[] StrOK = { "确定", "OK" };
        public static readonly string[] StrCancel = { "取消", "Cancel" };
        public static readonly string[] StrApply = { "应用", "Apply" };
        public static readonly string[] StrSave = { "保存", "Save" };
        public static readonly string[] StrClear = { "清除", "Clear" };
        public static readonly string[] StrReset = { "复位", "Reset" };
        public static readonly string[] StrResetContent = { "确定将参数恢复为默认值吗？", "Reset the parameters to their default values?" };
        public static readonly string[] StrAdd = { "添加", "Add" };
        public static readonly string[] StrNew = { "新建", "New" };
        public static readonly string[] StrModify = { "修改", "Modify" };
        public static readonly string[] StrRename = { "重命名", "Rename" };
        public static readonly string[] StrDelete = { "删除", "Delete" };
        public static readonly string[] StrCopy = { "复制", "Copy" };
        public static readonly string[] StrPaste = { "粘贴", "Paste" };
        public static readonly string[] StrSend = { "发送", "Send" };
        public static readonly string[] StrRefresh = { "刷新", "Refresh" };
        public static readonly string[] StrTip = { "提示", "Notice" };
        public static readonly string[] StrON = { "开", "ON" };
        public static readonly string[] StrOFF = { "关", "OFF" };
        public static readonly string[] StrAuto = { "自动", "Auto" };
        public static readonly string[] StrMode = { "模式", "Mode" };
        public static readonly string[] StrErrorData = { "数据错误，无法导入该文件。", "The file data is invalid and cannot be imported." };

        // Device list, search and login
        public static readonly string[] StrDevList = { "设备列表", "Device List" };
        public static readonly string[] StrSearching = { "正在搜索设备", "Searching for devices" };
        public static readonly string[] StrUserLogin = { "用户登录", "User Login" };
        public static readonly string[] StrLogin = { "登录", "Login" };
        public static readonly string[] StrUserName = { "用户名", "User Name" };
        public static readonly string[] StrPwd = { "密码", "Password" };
        public static readonly string[] StrRememberPwd = { "记住密码", "Remember password" };
        public static readonly string[] StrLoginFailed = { "登录失败，请检查用户名和密码。", "Login failed. Check the user name and password." };
        public static readonly string[] StrLoginOtherUserOnLine = { "已有其他用户登录该设备。", "Another user is already logged in to this device." };
        public static readonly string[] StrLoginTimeout = { "超时，请检查网络连接。", " timed out. Check the network connection." };
        public static readonly string[] StrConnectTimeOut = { "连接设备超时。", "Connection to the device timed out." };
        public static readonly string[] StrUserNameorPassWordIsNull = { "用户名和密码不能为空。", "User name and password must not be empty." };

        // Screen lock
        public static readonly string[] StrSetPwd = { "设置密码", "Set Password" };
        public static readonly string[] StrPwd2 = { "输入密码", "Enter Password" };
        public static readonly string[] StrPwdError = { "密码错误", "Wrong password" };
        public static readonly string[] StrUnlocked = { "解锁", "Unlock" };
        public static readonly string[] StrID = { "身份验证", "Verify Identity" };

        // Main window
        public static readonly string[] StrHelp = { "帮助", "Help" };
        public static readonly string[] StrAbout = { "关于", "About" };

        // Main view: DSP block names
        public static readonly string[] StrInput = { "输入", "Input" };
        public static readonly string[] StrOutput = { "输出", "Output" };
        public static readonly string[] StrExp = { "扩展器", "Expander" };
        public static readonly string[] StrPEQ = { "参量均衡", "PEQ" };
        public static readonly string[] StrGEQ = { "图示均衡", "GEQ" };
        public static readonly string[] StrComp = { "压缩器", "Compressor" };
        public static readonly string[] StrAgc = { "自动增益", "AGC" };
        public static readonly string[] StrAutoMixer = { "自动混音", "Auto Mixer" };
        public static readonly string[] StrAutoMixer2 = { "自动混音", "AutoMix" };
        public static readonly string[] StrDucker = { "闪避器", "Ducker" };
        public static readonly string[] StrAFC = { "反馈抑制", "AFC" };
        public static readonly string[] StrAEC = { "回声消除", "AEC" };
        public static readonly string[] StrANS = { "噪声抑制", "ANS" };
        public static readonly string[] StrMatrix = { "矩阵", "Matrix" };
        public static readonly string[] StrMixer = { "矩阵混音", "Matrix Mixer" };
        public static readonly string[] StrDelay = { "延时", "Delay" };
        public static readonly string[] StrXover = { "分频器", "Crossover" };
        public static readonly string[] StrLimit = { "限幅器", "Limiter" };
        public static readonly string[] StrPlay = { "播放", "Play" };
        public static readonly string[] StrRec = { "录音", "Record" };

        // Channel strip context menus and group settings
        public static readonly string[] StrAddGroup = { "添加编组", "Add Group" };
        public static readonly string[] StrDelGroup = { "删除编组", "Remove Group" };
        public static readonly string[] StrAddDCA = { "添加DCA", "Add DCA" };
        public static readonly string[] StrDelDCA = { "删除DCA", "Remove DCA" };
        public static readonly string[] StrGroupSet = { "编组设置", "Group Settings" };
        public static readonly string[] StrGroup2 = { "组", "Group " };

        // Shared DSP parameters
        public static readonly string[] StrBypass = { "旁路", "Bypass" };
        public static readonly string[] StrAction = { "启用", "Enabled" };
        public static readonly string[] StrBypassAll = { "全部旁路", "Bypass All" };
        public static readonly string[] StrActionAll = { "全部启用", "All Enabled" };
        public static readonly string[] StrGain = { "增益", "Gain" };
        public static readonly string[] StrFreq = { "频率", "Frequency" };
        public static readonly string[] StrOct = { "带宽", "Bandwidth" };
        public static readonly string[] StrThreshold = { "阈值", "Threshold" };
        public static readonly string[] StrRatio = { "比率", "Ratio" };
        public static readonly string[] StrAttack = { "启动时间", "Attack" };
        public static readonly string[] StrRelease = { "释放时间", "Release" };
        public static readonly string[] StrHold = { "保持时间", "Hold" };
        public static readonly string[] StrGR = { "衰减", "GR" };
        public static readonly string[] StrTargetLevel = { "目标电平", "Target Level" };
        public static readonly string[] StrMute = { "静音", "Mute" };
        public static readonly string[] StrInvert = { "反相", "Invert" };

        // Input source
        public static readonly string[] StrAnalog = { "模拟", "Analog" };
        public static readonly string[] StrTestSign = { "测试信号", "Test Signal" };
        public static readonly string[] StrSine = { "正弦波", "Sine" };
        public static readonly string[] StrPink = { "粉红噪声", "Pink Noise" };
        public static readonly string[] StrWhite = { "白噪声", "White Noise" };
        public static readonly string[] StrPhantom = { "幻象电源", "Phantom" };
        public static readonly string[] StrSensitivity = { "灵敏度", "Sensitivity" };
        public static readonly string[] SoundContoller = { "变声", "Voice Changer" };
        public static readonly string[] Timbre = { "音调", "Pitch" };
        public static readonly string[] BoySound = { "男声", "Male" };
        public static readonly string[] GirlSound = { "女声", "Female" };

        // Equalizers and filters
        public static readonly string[] StrFilterType = { "滤波器类型", "Filter Type" };
        public static readonly string[] StrFilType_EQ = { "峰值", "Peak" };
        public static readonly string[] StrFilType_LS = { "低架", "Low Shelf" };
        public static readonly string[] StrFilType_HS = { "高架", "High Shelf" };
        public static readonly string[] StrFilType_LPF = { "低通", "Low Pass" };
        public static readonly string[] StrFilType_HPF = { "高通", "High Pass" };
        public static readonly string[] StrHighPass = { "高通", "High Pass" };
        public static readonly string[] StrLowPass = { "低通", "Low Pass" };
        public static readonly string[] StrDICCData = { "巴特沃斯,贝塞尔,林克维茨-瑞利", "Butterworth,Bessel,Linkwitz-Riley" };
        public static readonly string[] StrNormal = { "常规", "Normal" };
        public static readonly string[] StrNarrow = { "窄带", "Narrow" };
        public static readonly string[] StrBand = { "宽带", "Wide" };

        // Delay
        public static readonly string[] StrDELAYTime = { "延时时间", "Delay Time" };
        public static readonly string[] StrDELAYDic = { "延时距离", "Distance" };

        // Auto mixer, ducker
        public static readonly string[] StrResponse = { "响应时间", "Response" };
        public static readonly string[] StrSlope = { "斜率", "Slope" };
        public static readonly string[] StrLocal = { "本地", "Local" };
        public static readonly string[] DuckerController = { "闪避控制", "Ducking Control" };
        public static readonly string[] BackgroundInput = { "背景输入", "Background Input" };
        public static readonly string[] PagingInput = { "寻呼输入", "Paging Input" };
        public static readonly string[] Depth = { "深度", "Depth" };
        public static readonly string[] Reduction = { "衰减量", "Reduction" };

        // AFC / AEC / ANS
        public static readonly string[] StrLocalInput = { "本地输入", "Local Input" };
        public static readonly string[] StrLocalOutput = { "本地输出", "Local Output" };
        public static readonly string[] StrRemoteInput = { "远端输入", "Remote Input" };
        public static readonly string[] StrRemoteInput2 = { "远端", "Remote" };
        public static readonly string[] StrDanteInput = { "Dante输入", "Dante Input" };
        public static readonly string[] StrDanteOutput = { "Dante输出", "Dante Output" };
        public static readonly string[] StrDanteRemoteInput = { "Dante远端输入", "Dante Remote Input" };
        public static readonly string[] StrAFC_Input = { "AFC输入", "AFC Input" };
        public static readonly string[] StrAEC_Local = { "AEC本地", "AEC Local" };
        public static readonly string[] StrAEC_Remote = { "AEC远端", "AEC Remote" };
        public static readonly string[] StrANS_Input = { "ANS输入", "ANS Input" };
        public static readonly string[] StrFreqSize = { "移频量", "Frequency Shift" };
        public static readonly string[] StrAECLevel = { "回声消除等级", "AEC Level" };
        public static readonly string[] StrANSLevel = { "降噪等级", "ANS Level" };
        public static readonly string[] StrSmallRoom = { "小房间", "Small Room" };
        public static readonly string[] StrMidRoom = { "中房间", "Medium Room" };
        public static readonly string[] StrBigRoom = { "大房间", "Large Room" };
        public static readonly string[] StrAnsClose = { "关闭", "Off" };
        public static readonly string[] StrWeaker = { "很弱", "Very Weak" };
        public static readonly string[] StrWeak = { "弱", "Weak" };
        public static readonly string[] StrStrong = { "强", "Strong" };
        public static readonly string[] StrStronger = { "很强", "Very Strong" };
        public static readonly string[] StrStrongest = { "最强", "Strongest" };

        // Stream matrix
        public static readonly string[] TPSMatrix = { "流媒体矩阵", "Stream Matrix" };
        public static readonly string[] Stream = { "流", "Stream " };

        // USB play and record
        public static readonly string[] StrPlayList = { "播放列表", "Playlist" };
        public static readonly string[] StrOperate = { "操作", "Action" };
        public static readonly string[] StrDelSong = { "确定删除该歌曲吗？", "Delete this song?" };
        public static readonly string[] StrFileName = { "文件名", "File Name" };

        // Device settings tabs
        public static readonly string[] StrDevManagement = { "设备管理", "Device Management" };
        public static readonly string[] StrCameraSet = { "摄像机设置", "Camera Settings" };
        public static readonly string[] StrGPIOSet = { "GPIO设置", "GPIO Settings" };
        public static readonly string[] StrSceneSet = { "场景设置", "Scene Settings" };
        public static readonly string[] Str485 = { "串口设置", "Serial Port Settings" };
        public static readonly string[] StrUserSet = { "用户设置", "User Settings" };
        public static readonly string[] StrHotStandBy = { "热备份", "Hot Standby" };

        // Device management and network
        public static readonly string[] StrDeviceName = { "设备名称", "Device Name" };
        public static readonly string[] StrIpAddress = { "IP地址", "IP Address" };
        public static readonly string[] StrSubnet = { "子网掩码", "Subnet Mask" };
        public static readonly string[] StrGateway = { "网关", "Gateway" };
        public static readonly string[] StrReboot = { "重启设备", "Reboot" };
        public static readonly string[] StrNetCfg = { "网络设置", "Network Settings" };
        public static readonly string[] StrSetNetCfgSuccess = { "网络设置成功。", "Network settings applied." };
        public static readonly string[] StrSetNetCfgFailure = { "网络设置失败。", "Failed to apply the network settings." };
        public static readonly string[] NetCfgErrorMsg1 = { "IP地址无效。", "Invalid IP address." };
        public static readonly string[] NetCfgErrorMsg2 = { "子网掩码无效。", "Invalid subnet mask." };
        public static readonly string[] NetCfgErrorMsg3 = { "网关无效。", "Invalid gateway." };
        public static readonly string[] NetCfgErrorMsg4 = { "该IP地址是此子网掩码下的网络地址或广播地址。", "The IP address is the network or broadcast address for this subnet mask." };
        public static readonly string[] NetCfgErrorMsg5 = { "网关与IP地址不在同一子网。", "The gateway is not in the same subnet as the IP address." };
        public static readonly string[] NetCfgErrorMsg6 = { "IP地址与网关不能相同。", "The IP address and the gateway must not be the same." };
        public static readonly string[] NetCfgErrorMsg7 = { "该IP地址为保留地址（环回、组播或0.x）。", "The IP address is reserved (loopback, multicast or 0.x)." };
        public static readonly string[] NetCfgErrorMsg8 = { "网关是此子网掩码下的网络地址或广播地址。", "The gateway is the network or broadcast address for this subnet mask." };

        // Firmware upgrade
        public static readonly string[] StrUpgrade = { "固件升级", "Firmware Upgrade" };
        public static readonly string[] StrUpgrading = { "正在升级", "Upgrading" };
        public static readonly string[] StrUpgradeSuccess = { "升级成功。", "Upgrade completed." };
        public static readonly string[] StrUpgradeFail = { "升级失败。", "Upgrade failed." };
        public static readonly string[] StrInvaildFile = { "升级文件无效。", "Invalid upgrade file." };

        // Users
        public static readonly string[] StrCurrLogin = { "当前登录", "Current User" };
        public static readonly string[] StrUserType = { "用户类型", "User Type" };
        public static readonly string[] StrAdmin = { "管理员", "Administrator" };
        public static readonly string[] StrUser = { "普通用户", "User" };
        public static readonly string[] StrModifySuccess = { "修改成功。", "Changes saved." };
        public static readonly string[] StrModifyUserFailed = { "用户设置失败。", "Failed to save the user settings." };
        public static readonly string[] StrAddRepeatUserFailed = { "该用户名已存在。", "This user name already exists." };
        public static readonly string[] StrUncheckUserType = { "请选择用户类型。", "Please select a user type." };
        public static readonly string[] StrUserNameOutOfLenth = { "用户名过长，最多15个字节（15个英文字符或5个汉字）。", "User name is too long: at most 15 bytes (15 letters or 5 Chinese characters)." };
        public static readonly string[] StrPwdOutOfLenth = { "密码过长，最多15个字节。", "Password is too long: at most 15 bytes." };

        // Scenes
        public static readonly string[] StrSceneList = { "场景列表", "Scene List" };
        public static readonly string[] StrSceneName = { "场景名称", "Scene Name" };
        public static readonly string[] StrDefaultStartup = { "开机默认", "Startup Default" };
        public static readonly string[] StrLoadScene = { "加载场景", "Load Scene" };
        public static readonly string[] StrUploadScene = { "上传场景", "Upload Scene" };
        public static readonly string[] StrSaveAsScene = { "场景另存为", "Save Scene As" };
        public static readonly string[] StrReconver = { "恢复场景", "Reset Scene" };
        public static readonly string[] StrRestore = { "恢复出厂", "Factory Reset" };
        public static readonly string[] StrSceneNameEmpty = { "场景名称不能为空。", "Scene name must not be empty." };
        public static readonly string[] StrSceneNameRepeat = { "场景名称已存在。", "A scene with this name already exists." };
        public static readonly string[] StrSceneNameLenError = { "场景名称过长，最多15个字节（15个英文字符或5个汉字）。", "Scene name is too long: at most 15 bytes (15 letters or 5 Chinese characters)." };
        public static readonly string[] StrUploadTopoFailed = { "场景数据上传失败。", "Failed to upload the scene data." };
        public static readonly string[] StrDownLoadTopoFailed = { "场景数据下载失败。", "Failed to download the scene data." };
        public static readonly string[] StrDspLoadTopoFailed = { "DSP加载场景失败。", "The DSP failed to load the scene." };
        public static readonly string[] StrScene1 = { "场景1", "Scene 1" };
        public static readonly string[] StrScene2 = { "场景2", "Scene 2" };
        public static readonly string[] StrScene3 = { "场景3", "Scene 3" };
        public static readonly string[] StrScene4 = { "场景4", "Scene 4" };
        public static readonly string[] StrScene5 = { "场景5", "Scene 5" };
        public static readonly string[] StrScene6 = { "场景6", "Scene 6" };
        public static readonly string[] StrScene7 = { "场景7", "Scene 7" };
        public static readonly string[] StrScene8 = { "场景8", "Scene 8" };

        // Serial port settings
        public static readonly string[] StrSerial = { "串口", "Serial Port" };
        public static readonly string[] StrBaud = { "波特率", "Baud Rate" };
        public static readonly string[] StrDataBit = { "数据位", "Data Bits" };
        public static readonly string[] StrStopBit = { "停止位", "Stop Bits" };
        public static readonly string[] StrParityBit = { "校验位", "Parity" };

        // GPIO settings
        public static readonly string[] StrNote = { "说明：", "Legend:" };
        public static readonly string[] StrHighInput = { "高电平输入", "Input High" };
        public static readonly string[] StrLowInput = { "低电平输入", "Input Low" };
        public static readonly string[] StrHighOutput = { "高电平输出", "Output High" };
        public static readonly string[] StrLowOutput = { "低电平输出", "Output Low" };
        public static readonly string[] StrClosed = { "禁用", "Disabled" };
        public static readonly string[] StrGPIODirection = { "GPIO方向", "GPIO Direction" };
        public static readonly string[] StrControlType = { "控制类型", "Control Type" };
        public static readonly string[] StrDisplayType = { "指示类型", "Indicator Type" };
        public static readonly string[] StrMixerSet = { "混音控制", "Mixer Control" };
        public static readonly string[] StrVolumeSet = { "音量控制", "Volume Control" };
        public static readonly string[] StrChnnMuteSet = { "通道静音控制", "Channel Mute Control" };
        public static readonly string[] StrSysMuteSet = { "系统静音控制", "System Mute Control" };
        public static readonly string[] StrCmdSet = { "串口命令", "Serial Command" };
        public static readonly string[] StrSceneDisplay = { "场景指示", "Scene Indicator" };
        public static readonly string[] StrLevelDisplay = { "电平指示", "Level Indicator" };
        public static readonly string[] StrChnnMuteDisplay = { "通道静音指示", "Channel Mute Indicator" };
        public static readonly string[] StrSysMuteDisplay = { "系统静音指示", "System Mute Indicator" };
        public static readonly string[] StrTriggerType = { "触发方式", "Trigger" };
        public static readonly string[] StrRisedge = { "上升沿", "Rising Edge" };
        public static readonly string[] StrFalledge = { "下降沿", "Falling Edge" };
        public static readonly string[] StrRiseEdgeOn = { "上升沿打开", "Rising edge on" };
        public static readonly string[] StrFallEdgeOn = { "下降沿打开", "Falling edge on" };
        public static readonly string[] StrRiseEdgeOff = { "上升沿关闭", " rising edge off" };
        public static readonly string[] StrFallEdgeOff = { "下降沿关闭", " falling edge off" };
        public static readonly string[] StrRiseEdgeMute = { "上升沿静音", "Rising edge mutes" };
        public static readonly string[] StrFallEdgeMute = { "下降沿静音", "Falling edge mutes" };
        public static readonly string[] StrRigeCancelMute = { "上升沿取消静音", " rising edge unmutes" };
        public static readonly string[] StrFallCancelMute = { "下降沿取消静音", " falling edge unmutes" };
        public static readonly string[] StrSceneSelection = { "场景选择", "Scene" };
        public static readonly string[] StrInpChnn = { "输入通道", "Input Channel" };
        public static readonly string[] StrOutpChnn = { "输出通道", "Output Channel" };
        public static readonly string[] StrInpOutpSelection = { "输入/输出", "Input/Output" };
        public static readonly string[] StrChnnSelection = { "通道选择", "Channel" };
        public static readonly string[] StrTuning = { "调节方向", "Adjust" };
        public static readonly string[] StrIncrease = { "增大", "Increase" };
        public static readonly string[] StrDecrease = { "减小", "Decrease" };
        public static readonly string[] StrGainStep = { "增益步进", "Gain Step" };
        public static readonly string[] StrLimitLevel = { "电平门限", "Level Threshold" };
        public static readonly string[] StrRS232Cmd = { "RS232命令", "RS232 Command" };
        public static readonly string[] StrTxtCmd = { "命令须为十六进制格式，例如：AA 01 FF", "The command must be in hexadecimal, e.g. AA 01 FF" };
        public static readonly string[] StrOutputLevelType = { "输出电平", "Output Level" };
        public static readonly string[] StrLowLevelOutp = { "低电平有效", "Active Low" };
        public static readonly string[] StrHighLevelOutp = { "高电平有效", "Active High" };
        public static readonly string[] StrParamerSet = { "参数设置", "Parameters" };
        public static readonly string[] StrNoParamer = { "无需设置参数", "No parameters needed" };

        // Camera settings and voice tracking
        public static readonly string[] StrVoiceTrack = { "语音跟踪", "Voice Tracking" };
        public static readonly string[] StrSetVoiceTrackFail = { "语音跟踪设置失败。", "Failed to apply the voice tracking settings." };
        public static readonly string[] StrTrackType = { "跟踪方式", "Tracking Mode" };
        public static readonly string[] StrCamaraTrack = { "摄像机跟踪", "Camera Tracking" };
        public static readonly string[] StrCustomCmd = { "自定义命令", "Custom Command" };
        public static readonly string[] StrDefaultMic = { "默认话筒", "Default Mic" };
        public static readonly string[] StrThreshodlTrack = { "跟踪阈值", "Tracking Threshold" };
        public static readonly string[] StrVoiceGap = { "语音间隔", "Speech Gap" };
        public static readonly string[] StrSwichTime = { "切换时间", "Switch Time" };
        public static readonly string[] StrCycle = { "重试周期", "Retry Period" };
        public static readonly string[] StrMicSet = { "话筒设置", "Microphone Settings" };
        public static readonly string[] StrMicNum = { "话筒编号", "Mic No." };
        public static readonly string[] StrPriority = { "优先级", "Priority" };
        public static readonly string[] StrCamaraSet = { "摄像机设置", "Camera Settings" };
        public static readonly string[] StrCamaraAddr = { "摄像机地址", "Camera Address" };
        public static readonly string[] StrProtocol = { "协议", "Protocol" };
        public static readonly string[] StrSpeed = { "速度", "Speed" };
        public static readonly string[] StrZoomIn = { "放大", "Zoom In" };
        public static readonly string[] StrZoomOut = { "缩小", "Zoom Out" };
        public static readonly string[] StrNear = { "近焦", "Focus Near" };
        public static readonly string[] StrFar = { "远焦", "Focus Far" };
        public static readonly string[] StrBig = { "光圈大", "Iris Open" };
        public static readonly string[] StrSmall = { "光圈小", "Iris Close" };
        public static readonly string[] StrPosControl = { "预置位控制", "Preset Control" };
        public static readonly string[] StrPosition = { "预置位", "Preset" };
        public static readonly string[] StrInvoke = { "调用", "Recall" };

        // Hot standby
        public static readonly string[] HotStandbyForm_IP = { "备机IP地址", "Standby IP" };
        public static readonly string[] HotStandbyForm_GPIO_Enable = { "启用GPIO切换", "Enable GPIO switch" };
        public static readonly string[] HotStandbyForm_GPIO_Index = { "GPIO编号", "GPIO No." };
        public static readonly string[] HotStandbyForm_0 = { "未启用", "Not enabled" };
        public static readonly string[] HotStandbyForm_1 = { "正在连接", "Connecting" };
        public static readonly string[] HotStandbyForm_2 = { "已连接", "Connected" };
        public static readonly string[] HotStandbyForm_3 = { "连接断开", "Disconnected" };
        public static readonly string[] HotStandbyForm_4 = { "对端IP地址无效", "Invalid peer IP address" };
        public static readonly string[] HotStandbyForm_5 = { "正在同步配置", "Synchronizing settings" };
        public static readonly string[] HotStandbyForm_6 = { "配置已同步", "Settings synchronized" };
        public static readonly string[] HotStandbyForm_7 = { "配置同步失败", "Synchronization failed" };
        public static readonly string[] HotStandbyForm_8 = { "设备型号不匹配", "Device model mismatch" };
        public static readonly string[] HotStandbyForm_9 = { "固件版本不一致", "Firmware version mismatch" };
        public static readonly string[] HotStandbyForm_10 = { "对端无响应", "Peer not responding" };
        public static readonly string[] HotStandbyForm_11 = { "主机故障，正在切换", "Main unit failed, switching over" };
        public static readonly string[] HotStandbyForm_12 = { "已切换到备机", "Switched to the standby unit" };
        public static readonly string[] HotStandbyForm_13 = { "主机已恢复", "Main unit restored" };
        public static readonly string[] HotStandbyForm_14 = { "备机模式", "Standby mode" };
    }
}
