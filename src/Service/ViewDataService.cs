using System;
using System.Collections.Generic;
using System.Linq;
using Tiger.bas.Configuration;
using Tiger.bas.DspParams;
using Tiger.bas.Manager;
using Tiger.bas.NetData;
using VelteTor.View.ViewData;

namespace VelteTor.Service
{
    /// <summary>
    /// The panels' data over the current device's parameters: one instance per type and index,
    /// sharing the parameters' values (so a panel writing one sends it to the device), made afresh
    /// for each device's parameters.
    /// </summary>
    public static class ViewDataService
    {
        /// <summary>How each kind of panel data is made from the parameters and its index.</summary>
        private static readonly Dictionary<Type, Func<Dictionary<string, List<BaseParam>>, int, IViewData>> Makers = new Dictionary<Type, Func<Dictionary<string, List<BaseParam>>, int, IViewData>>
        {
            { typeof(InputSourceViewData), (p, i) => new InputSourceViewData((InputChannel)p["Input"][i]) },
            { typeof(ExpanderViewData), (p, i) => new ExpanderViewData { ExpParam = (Expander)p["Expander"][i], ChanNumber = i, ChannelName = InputName(p, i) } },
            { typeof(EqViewData), (p, i) => new EqViewData { EqParam = (Equalizer_P)p["InPEQ"][i], ChanNumber = i, ChannelName = InputName(p, i) } },
            { typeof(CompressViewData), (p, i) => new CompressViewData { ComParam = (Compress)p["Compress"][i], ChanNumber = i, ChannelName = InputName(p, i) } },
            { typeof(AgcViewData), (p, i) => new AgcViewData { AgcParam = (AGC)p["AGC"][i], ChanNumber = i, ChannelName = InputName(p, i) } },
            { typeof(AutoMixerViewData), (p, i) => AutoMixerData(p) },
            { typeof(DuckerViewData), (p, i) => DuckerData(p) },
            { typeof(InAfcMixerViewData), (p, i) => new InAfcMixerViewData((AFC)p["AFC"][0]) { InputChanName = InputNames(p, 0, 32) } },
            { typeof(AecViewData), (p, i) => new AecViewData((AEC)p["AEC"][0]) },
            { typeof(InAnsMixerViewData), (p, i) => new InAnsMixerViewData((ANS)p["ANS"][0]) },
            { typeof(EqView2Data), (p, i) => new EqView2Data { EqParam = (Equalizer_P)p["OutPEQ"][i], ChanNumber = i, ChannelName = OutputName(p, i) } },
            { typeof(GeqViewData), (p, i) => new GeqViewData { GEqParam = (Equalizer_G)p["GEQ"][i], ChanNumber = i, ChannelName = OutputName(p, i) } },
            { typeof(LimiterViewData), (p, i) => new LimiterViewData { LimParam = (Limiter)p["Limiter"][i], ChanNumber = i, ChannelName = OutputName(p, i) } },
            { typeof(XoverViewData), (p, i) => new XoverViewData { XoverParam = (Xover)p["Xover"][i], ChanNumber = i, ChannelName = OutputName(p, i) } },
            { typeof(DelayViewData), (p, i) => new DelayViewData { DelayParam = (Delay)p["Delay"][i], ChanNumber = i, ChannelName = OutputName(p, i) } },
            { typeof(OutputSensitivityViewData), (p, i) => new OutputSensitivityViewData((OutputChannel)p["Output"][i]) },
            { typeof(InputViewData), (p, i) => new InputViewData((InputChannel)p["Input"][i], (Expander)p["Expander"][i], (Equalizer_P)p["InPEQ"][i], (Compress)p["Compress"][i], (AGC)p["AGC"][i]) },
            { typeof(OutputViewData), (p, i) => new OutputViewData((OutputChannel)p["Output"][i], (Delay)p["Delay"][i], (Xover)p["Xover"][i], (Equalizer_P)p["OutPEQ"][i], (Limiter)p["Limiter"][i]) },
            { typeof(DcaViewData), (p, i) => new DcaViewData { DcAerParam = (DCAer)p["DCA"][i], ChanNumber = i } },
            { typeof(MatrixViewData), (p, i) => MatrixData(p) },
            { typeof(PlayListViewData), (p, i) => new PlayListViewData((UsbParam)p["USB"][0]) },
            { typeof(UsbRecViewData), (p, i) => new UsbRecViewData((UsbParam)p["USB"][0]) },
            { typeof(PlayViewData), (p, i) => new PlayViewData((UsbParam)p["USB"][0]) },
            { typeof(UsbViewData), (p, i) => new UsbViewData((UsbParam)p["USB"][0]) },
        };

        private static readonly Dictionary<Tuple<Type, int>, IViewData> Cache = new Dictionary<Tuple<Type, int>, IViewData>();

        /// <summary>The parameters the cache was made from.</summary>
        private static VertexCollection _vertex;

        /// <summary>The data of a panel that stands for the whole device (index 0).</summary>
        public static IViewData GetViewData(Type type)
        {
            return GetViewData(type, 0);
        }

        /// <summary>The data of a panel of one channel, or null while no device is logged in.</summary>
        public static IViewData GetViewData(Type type, int index)
        {
            VertexCollection vertex = DevManager.CurrentVertex;
            if (vertex != _vertex)
            {
                Cache.Clear();
                _vertex = vertex;
            }
            if (vertex == null)
                return null;
            Tuple<Type, int> key = Tuple.Create(type, index);
            IViewData data;
            if (!Cache.TryGetValue(key, out data))
            {
                data = Makers[type](vertex.DspParamDic, index);
                Cache[key] = data;
            }
            return data;
        }

        /// <summary>The matrix mixer's data; it covers the whole matrix, whatever part is asked for.</summary>
        public static IViewData GetViewData(Type type, MatrixParm matrixParm, List<int> viewList)
        {
            return GetViewData(type, 0);
        }

        /// <summary>The data of a panel of one channel; the channel index alone picks it.</summary>
        public static IViewData GetViewData(Type type, int index, EViewType inOrOut, int reserved)
        {
            return GetViewData(type, index);
        }

        /// <summary>The name of an input slot.</summary>
        private static NotifyValue<string> InputName(Dictionary<string, List<BaseParam>> p, int index)
        {
            return ((InputChannel)p["Input"][index]).Name;
        }

        /// <summary>The names of count input slots from start.</summary>
        private static NotifyValue<string>[] InputNames(Dictionary<string, List<BaseParam>> p, int start, int count)
        {
            return Enumerable.Range(start, count).Select(i => InputName(p, i)).ToArray();
        }

        /// <summary>The name of an output slot.</summary>
        private static NotifyValue<string> OutputName(Dictionary<string, List<BaseParam>> p, int index)
        {
            return ((OutputChannel)p["Output"][index]).Name;
        }

        /// <summary>The names of count output slots from start.</summary>
        private static NotifyValue<string>[] OutputNames(Dictionary<string, List<BaseParam>> p, int start, int count)
        {
            return Enumerable.Range(start, count).Select(i => OutputName(p, i)).ToArray();
        }

        /// <summary>
        /// The matrix over its outputs, with the names of the local channels and of the Dante
        /// ones (from slot 16 on a double DSP with Dante, else from 8, as the matrix counts them).
        /// </summary>
        private static MatrixViewData MatrixData(Dictionary<string, List<BaseParam>> p)
        {
            int dante = BasicConfig.ModuleInfo.IsHaveDante && BasicConfig.ModuleInfo.IsHaveDoubleDsp ? 16 : 8;
            return new MatrixViewData(p["Matrix"].Cast<MatrixMixer>().ToList(), (Mixer)p["AFC"][0], (Mixer)p["ANS"][0], (Mixer)p["AEC"][0], (Mixer)p["AMMixer"][0])
            {
                InputChanName = InputNames(p, 0, 16),
                DanteInChanName = InputNames(p, dante, 16),
                OutputChanName = OutputNames(p, 0, 16),
                DanteOutChanName = OutputNames(p, dante, 16),
            };
        }

        /// <summary>
        /// The auto mixer with its inputs' names (local, then Dante), its outputs and recorder, and
        /// the router it shares with the ducker.
        /// </summary>
        private static AutoMixerViewData AutoMixerData(Dictionary<string, List<BaseParam>> p)
        {
            Mixer mixer = (Mixer)p["AMMixer"][0];
            return new AutoMixerViewData
            {
                AutoMixerParam = (AutoMixer)p["AutoMixer"][0],
                MixerParam = mixer,
                OutputMixerValues = mixer.OutputMixer.Take(16).ToArray(),
                DanteOutMixerValues = mixer.OutputMixer.Skip(16).ToArray(),
                UsbMixerValue2 = mixer.UsbMixer,
                InputChanName = InputNames(p, 0, 16),
                DanteInputChanName = InputNames(p, 16, 16),
                AutoMixerDuckerRouter = (Router)p["AMDuckerRouter"][0],
            };
        }

        /// <summary>
        /// The ducker with its paging input, background inputs and gains over the 32 input slots,
        /// and the local outputs and the router it shares with the auto mixer.
        /// </summary>
        private static DuckerViewData DuckerData(Dictionary<string, List<BaseParam>> p)
        {
            Ducker ducker = (Ducker)p["Ducker"][0];
            return new DuckerViewData
            {
                DuckerParam = ducker,
                RouterValue = ducker.PagingInput,
                MixerValues = ducker.BackgroundInputs.ToArray(),
                MixerGains = ducker.BackgroundGains.ToArray(),
                OutputMixerValues = ((Mixer)p["AMMixer"][0]).OutputMixer.Take(16).ToArray(),
                InputChanName = InputNames(p, 0, 32),
                AutoMixerDuckerRouter = (Router)p["AMDuckerRouter"][0],
            };
        }
    }
}
