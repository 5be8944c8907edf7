using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using Tiger.bas.Core.SubDevice;
using Tiger.bas.DspParams;
using Tiger.bas.Manager;

namespace Tiger.bas.Core
{
    /// <summary>
    /// The device protocol: UDP datagrams of one frame each. A frame is a 16-byte header (the
    /// magic "TG", the command type, the sub-command, a tag, a result code and the payload length,
    /// little-endian) and then the payload, mostly one of the structs below as DataPack bytes.
    /// </summary>
    public static partial class Protocal
    {
        public const int HeaderLength = 16;

        /// <summary>The UDP port devices listen on.</summary>
        public static int DevicePort = 6201;

        /// <summary>The last frame received from each device address.</summary>
        public static Dictionary<IPAddress, CorePackData> CorePackDatas = new Dictionary<IPAddress, CorePackData>();

        public enum EInfoType : byte
        {
            /// <summary>Search: asks every device (or one) for its info; the answer is DeviceInfo_t and ModuleInfo.</summary>
            InfoSearch = 1,
            /// <summary>Login with a UserInfo_t; the answer's result is the login code, its payload the tagUserInfo.</summary>
            InfoLogin = 2,
            InfoKeepAlive = 3,
            /// <summary>DSP parameters, meters and scenes; the sub-command is an EInfoDSP.</summary>
            InfoDSP = 4,
            InfoSystemReset = 5,
            /// <summary>Network settings of the device whose MAC a ModNetConf names.</summary>
            INFO_OCX_NETCFG = 6,
            InfoGetUser = 20,
            InfoSetUser = 21,
            InfoGetNetCfg = 22,
            InfoSetNetCfg = 23,
            InfoSetAlias = 24,
            InfoGetSerial = 25,
            InfoSetSerial = 26,
            InfoSerialCmd = 27,
            InfoGetVoiceTrace = 28,
            InfoSetVoiceTrace = 29,
            InfoPtzCmd = 30,
            InfoGetGpio = 31,
            InfoSetGpio = 32,
            InfoGetGpioLevel = 33,
            InfoGetHotStandby = 34,
            InfoSetHotStandby = 35,
            InfoGetHotStandbyStatus = 36,
            /// <summary>A firmware file sent to the device; the sub-command is an EInfoUpgrade.</summary>
            InfoUpgrade = 70,
            /// <summary>The USB player and recorder; the sub-command is an EInfoUsb.</summary>
            InfoUsb = 60,
            /// <summary>Not sent: the library's own clock, queued to time out requests on the receiving thread.</summary>
            InfoTick = 255,
        }

        public enum EInfoDSP : byte
        {
            /// <summary>Asks for every parameter value; answered by ParamValues frames and ParamValuesEnd.</summary>
            GetParams = 1,
            /// <summary>Parameter values: a list of (module key, channel, index, value).</summary>
            ParamValues = 2,
            /// <summary>The end of a load; the tag holds the number of ParamValues frames sent.</summary>
            ParamValuesEnd = 3,
            /// <summary>Sets parameter values: the same list as ParamValues.</summary>
            SetParam = 4,
            GetMeters = 5,
            /// <summary>Meter readings: the same list as ParamValues.</summary>
            MeterValues = 6,
            GetPresetList = 10,
            LoadPreset = 11,
            SavePreset = 12,
            SetPresetNew = 13,
            GetPresetDelete = 14,
            SetFactoryPreset = 15,
            SetPresetName = 16,
            SetPresetHeader = 17,
            GetPresetValues = 18,
            PresetValues = 19,
            PresetValuesEnd = 20,
            UploadPresetValues = 21,
            UploadPresetEnd = 22,
            RecoverTopo = 23,
            RecoverAllTopo = 24,
        }

        /// <summary>
        /// A device's network settings; the addresses are ASCII text, NUL-padded.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NetCfgInfo
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] ncIP;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] ncNetMask;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] ncGateWay;
            /// <summary>The MAC address (6 bytes) and two bytes of padding.</summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] ncMac;

            public NetCfgInfo(byte[] ip, byte[] mask, byte[] gateway)
            {
                ncIP = Fixed(ip, 16);
                ncNetMask = Fixed(mask, 16);
                ncGateWay = Fixed(gateway, 16);
                ncMac = new byte[8];
            }

            public IPAddress Ip
            {
                get { return IPAddress.Parse(Text(ncIP)); }
            }

            public IPAddress Mask
            {
                get { return IPAddress.Parse(Text(ncNetMask)); }
            }
        }

        /// <summary>
        /// A user account as the device keeps it; names and passwords are UTF-8, NUL-padded.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct UserInfo_t
        {
            public eUserType UserType;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] password;

            public UserInfo_t(eUserType userType, string user, string pwd)
            {
                UserType = userType;
                name = Fixed(Encoding.UTF8.GetBytes(user ?? string.Empty), 16);
                password = Fixed(Encoding.UTF8.GetBytes(pwd ?? string.Empty), 16);
            }

            public string Name
            {
                get { return name == null ? null : Text(name); }
                set { name = Fixed(Encoding.UTF8.GetBytes(value ?? string.Empty), 16); }
            }

            public string pwd
            {
                get { return password == null ? null : Text(password); }
                set { password = Fixed(Encoding.UTF8.GetBytes(value ?? string.Empty), 16); }
            }

            /// <summary>The name as Name, null in a default (not found) value.</summary>
            public string UserName
            {
                get { return Name; }
            }
        }

        /// <summary>
        /// The user logged in to the current device.
        /// </summary>
        public struct tagUserInfo
        {
            public string Name;
            public string pwd;
            public eUserType UserType;
        }

        /// <summary>
        /// What a device answers to a search, before its ModuleInfo.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct DeviceInfo_t
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] Alias;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] SerialNo;
            public NetCfgInfo NetCfg;
        }

        /// <summary>Bytes cut or NUL-padded to a fixed length.</summary>
        public static byte[] Fixed(byte[] bytes, int length)
        {
            byte[] result = new byte[length];
            if (bytes != null)
                Array.Copy(bytes, result, Math.Min(length, bytes.Length));
            return result;
        }

        /// <summary>UTF-8 text up to the first NUL.</summary>
        public static string Text(byte[] bytes)
        {
            int end = Array.IndexOf(bytes, (byte)0);
            return Encoding.UTF8.GetString(bytes, 0, end < 0 ? bytes.Length : end);
        }

        /// <summary>A whole frame: the header and the payload.</summary>
        public static byte[] Frame(EInfoType type, byte subCmd, int msgTag, StrCode result, byte[] data)
        {
            data = data ?? new byte[0];
            byte[] frame = new byte[HeaderLength + data.Length];
            frame[0] = (byte)'T';
            frame[1] = (byte)'G';
            frame[2] = (byte)type;
            frame[3] = subCmd;
            BitConverter.GetBytes(msgTag).CopyTo(frame, 4);
            BitConverter.GetBytes((int)result).CopyTo(frame, 8);
            BitConverter.GetBytes(data.Length).CopyTo(frame, 12);
            data.CopyTo(frame, HeaderLength);
            return frame;
        }

        /// <summary>Sends a frame to a device.</summary>
        public static void Send(IPAddress ip, EInfoType type, byte subCmd, int msgTag, byte[] data)
        {
            DevManager.Instance.SendTo(new IPEndPoint(ip, DevicePort), Frame(type, subCmd, msgTag, StrCode.TIGER_OK, data));
        }

        /// <summary>
        /// Receives datagrams until the socket is closed, handing each frame on with its sender.
        /// </summary>
        public static void ReceiveFrames(UdpClient client, Action<CorePackData, IPEndPoint> handle)
        {
            while (true)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] buffer;
                try
                {
                    buffer = client.Receive(ref from);
                }
                catch (SocketException)
                {
                    if (client.Client == null)
                        return;
                    continue;
                }
                catch (Exception e) when (e is ObjectDisposedException || e is NullReferenceException)
                {
                    // Closed while waiting: the socket is gone.
                    return;
                }
                CorePackData pack = CorePackData.Parse(buffer, buffer.Length, from.Address);
                if (pack != null)
                    handle(pack, from);
            }
        }

        /// <summary>
        /// Parameter values as the device link carries them: (module key, channel, index in
        /// BaseParam.Values, value as invariant text), each string length-prefixed UTF-8.
        /// </summary>
        public static byte[] PackValues(IEnumerable<ParamValue> values)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8);
            foreach (ParamValue value in values)
            {
                writer.Write(value.ModuleKey);
                writer.Write(value.Channel);
                writer.Write(value.Index);
                writer.Write(value.Value ?? string.Empty);
            }
            return stream.ToArray();
        }

        /// <summary>The values of a parameter as the link carries them: its meters, or all but its meters.</summary>
        public static List<ParamValue> ValuesOf(BaseParam param, bool meters)
        {
            List<ParamValue> values = new List<ParamValue>();
            for (int i = 0; i < param.Values.Count; i++)
            {
                if (param.IsMeter(i) == meters)
                    values.Add(ValueOf(param, i));
            }
            return values;
        }

        /// <summary>One value of a parameter as the link carries it.</summary>
        public static ParamValue ValueOf(BaseParam param, int index)
        {
            return new ParamValue(param.ModuleKey, param.Channel, index, Convert.ToString(param.Values[index].Value, CultureInfo.InvariantCulture));
        }

        /// <summary>Values into a parameter dictionary, skipping those its layout does not hold.</summary>
        public static void Store(Dictionary<string, List<BaseParam>> dic, IEnumerable<ParamValue> values)
        {
            foreach (ParamValue value in values)
            {
                List<BaseParam> list;
                if (dic.TryGetValue(value.ModuleKey, out list) && value.Channel < list.Count && value.Index < list[value.Channel].Values.Count)
                    list[value.Channel].Values[value.Index].Value = value.Value;
            }
        }

        public static List<ParamValue> UnpackValues(byte[] data)
        {
            List<ParamValue> values = new List<ParamValue>();
            BinaryReader reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8);
            while (reader.BaseStream.Position < data.Length)
                values.Add(new ParamValue(reader.ReadString(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadString()));
            return values;
        }

        /// <summary>One parameter value on the wire.</summary>
        public struct ParamValue
        {
            public string ModuleKey;
            public int Channel;
            public int Index;
            public string Value;

            public ParamValue(string moduleKey, int channel, int index, string value)
            {
                ModuleKey = moduleKey;
                Channel = channel;
                Index = index;
                Value = value;
            }
        }
    }
}
