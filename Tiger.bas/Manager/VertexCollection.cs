using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Tiger.bas.Configuration;
using Tiger.bas.Core;
using Tiger.bas.DspParams;
using Tiger.bas.NetData;
using static Tiger.bas.Core.Protocal;

namespace Tiger.bas.Manager
{
    /// <summary>
    /// The DSP parameters of the current device: loaded from it after login, and each value set on
    /// a loaded parameter sent back to it while IsSendToDevice is true.
    /// </summary>
    public class VertexCollection
    {
        private readonly IPAddress _ip;

        public VertexCollection(IPAddress ip, ModuleInfo moduleInfo)
        {
            _ip = ip;
            DspParamDic = ParamModules.Create(moduleInfo);
            BackUpDspParamDic = new Dictionary<string, List<BaseParam>>();
            foreach (List<BaseParam> list in DspParamDic.Values)
            {
                foreach (BaseParam param in list)
                    Watch(param);
            }
        }

        /// <summary>Raised when the device's parameters have been loaded.</summary>
        public event EventHandler<NetEventArgs> LoadTopoed;

        public event EventHandler<NetEventArgs> LoadDefaultTopoed;

        public event EventHandler<NetEventArgs> SaveTopoed;

        /// <summary>Module key to one parameter per channel.</summary>
        public Dictionary<string, List<BaseParam>> DspParamDic { get; private set; }

        /// <summary>A copy of the parameters as last loaded from the device.</summary>
        public Dictionary<string, List<BaseParam>> BackUpDspParamDic { get; private set; }

        public bool IsSendToDevice { get; set; }

        /// <summary>
        /// Sends one value of a loaded parameter to the device now, whatever IsSendToDevice says.
        /// </summary>
        public static void SendValueToDevice(INotifyValue value)
        {
            VertexCollection vertex = DevManager.CurrentVertex;
            if (vertex == null)
                return;
            foreach (List<BaseParam> list in vertex.DspParamDic.Values)
            {
                foreach (BaseParam param in list)
                {
                    int index = param.Values.IndexOf(value);
                    if (index >= 0)
                    {
                        vertex.Send(param, index);
                        return;
                    }
                }
            }
        }

        /// <summary>Takes values the device sent, without sending them back.</summary>
        internal void Apply(IEnumerable<ParamValue> values)
        {
            WithoutSending(() => Store(DspParamDic, values));
        }

        /// <summary>Changes values without sending them to the device.</summary>
        private void WithoutSending(Action change)
        {
            bool send = IsSendToDevice;
            IsSendToDevice = false;
            try
            {
                change();
            }
            finally
            {
                IsSendToDevice = send;
            }
        }

        /// <summary>The device's values have all arrived: keep a copy and tell the screens.</summary>
        internal void Loaded(NetEventArgs e)
        {
            BackUpDspParamDic = ParamModules.Copy(DspParamDic);
            IsSendToDevice = true;
            LoadTopoed?.Invoke(this, e);
        }

        /// <summary>The current values were saved into a scene.</summary>
        internal void Saved(NetEventArgs e)
        {
            SaveTopoed?.Invoke(this, e);
        }

        /// <summary>
        /// Takes the defaults as the device holds them after a factory restore, without sending
        /// them, and tells the screens.
        /// </summary>
        public void LoadDefaultTopo()
        {
            WithoutSending(() =>
            {
                foreach (BaseParam param in DspParamDic.Values.SelectMany(l => l))
                    param.Reset();
            });
            BackUpDspParamDic = ParamModules.Copy(DspParamDic);
            LoadDefaultTopoed?.Invoke(this, new NetEventArgs(StrCode.TIGER_OK, _ip));
        }

        private void Watch(BaseParam param)
        {
            for (int i = 0; i < param.Values.Count; i++)
            {
                if (param.IsMeter(i) || param.Values[i].IsLocal)
                    continue;
                int index = i;
                param.Values[i].PropertyChanged += (s, e) =>
                {
                    if (IsSendToDevice)
                        Send(param, index);
                };
            }
        }

        private void Send(BaseParam param, int index)
        {
            ParmControl.ParamModified = true;
            Protocal.Send(_ip, EInfoType.InfoDSP, (byte)EInfoDSP.SetParam, 0, PackValues(new[] { ValueOf(param, index) }));
        }
    }
}
