using System;
using System.Collections.Generic;
using System.Linq;
using Tiger.bas.Configuration;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// The DSP blocks a device holds: each module key with its parameter class and how many
    /// channels of it a ModuleInfo gives. The device and the program build the same layout from it.
    /// </summary>
    public static class ParamModules
    {
        private static readonly List<Tuple<string, Func<ModuleInfo, int>, Func<int, BaseParam>>> Modules = new List<Tuple<string, Func<ModuleInfo, int>, Func<int, BaseParam>>>();

        static ParamModules()
        {
            Add("Expander", Inputs, () => new Expander());
            Add("InPEQ", Inputs, () => new Equalizer_P(5));
            Add("Compress", Inputs, () => new Compress());
            Add("AGC", Inputs, () => new AGC());
            Add("OutPEQ", Outputs, () => new Equalizer_P(10));
            Add("GEQ", Outputs, () => new Equalizer_G());
            Add("Limiter", Outputs, () => new Limiter());
            Add("Xover", Outputs, () => new Xover());
            Add("Delay", Outputs, () => new Delay());
            Add("DCA", m => 16, () => new DCAer());
            Add("AutoMixer", m => 1, () => new AutoMixer());
            Add("Ducker", m => 1, () => new Ducker());
            Add("USB", m => 1, () => new UsbParam());
            Add("Input", InputSlots, i => new InputChannel(i));
            Add("Output", OutputSlots, i => new OutputChannel(i));
            Add("AFC", m => 1, () => new AFC());
            Add("AEC", m => 1, () => new AEC());
            Add("ANS", m => 1, () => new ANS());
            Add("AMMixer", m => 1, () => new Mixer());
            Add("AMDuckerRouter", m => 1, () => new Router());
            Add("Matrix", m => OutputSlots(m) + 1, () => new MatrixMixer());
        }

        private static void Add(string key, Func<ModuleInfo, int> count, Func<BaseParam> create)
        {
            Add(key, count, i => create());
        }

        /// <summary>A module whose parameters depend on their channel.</summary>
        private static void Add(string key, Func<ModuleInfo, int> count, Func<int, BaseParam> create)
        {
            Modules.Add(Tuple.Create(key, count, create));
        }

        /// <summary>Every input channel: analog and digital (with Dante on a double DSP, the digital ones from 16).</summary>
        public static int Inputs(ModuleInfo m)
        {
            return (int)((m.IsHaveDante && m.IsHaveDoubleDsp ? Math.Max(m.InChnnNum, 16u) : m.InChnnNum) + m.InDigitChnNum);
        }

        /// <summary>Every output channel: analog and digital (with Dante on a double DSP, the digital ones from 16).</summary>
        public static int Outputs(ModuleInfo m)
        {
            return (int)((m.IsHaveDante && m.IsHaveDoubleDsp ? Math.Max(m.OutChnnNum, 16u) : m.OutChnnNum) + m.OutDigitChnNum);
        }

        /// <summary>
        /// Every input slot the screens read: 32 channel slots (the Dante inputs from 16 on a double
        /// DSP) and two more, as the USB player sits at slot 16, or 32 on a double DSP.
        /// </summary>
        public static int InputSlots(ModuleInfo m)
        {
            return Math.Max(Inputs(m), 34);
        }

        /// <summary>Every output slot the screens read: 32 (the Dante outputs from 16 on a double DSP).</summary>
        public static int OutputSlots(ModuleInfo m)
        {
            return Math.Max(Outputs(m), 32);
        }

        /// <summary>The parameters of a device: module key to one parameter per channel, at their defaults.</summary>
        public static Dictionary<string, List<BaseParam>> Create(ModuleInfo moduleInfo)
        {
            Dictionary<string, List<BaseParam>> dic = new Dictionary<string, List<BaseParam>>();
            foreach (var module in Modules)
            {
                List<BaseParam> list = new List<BaseParam>();
                int count = module.Item2(moduleInfo);
                for (int i = 0; i < count; i++)
                {
                    BaseParam param = module.Item3(i);
                    param.ModuleKey = module.Item1;
                    param.Channel = i;
                    list.Add(param);
                }
                dic[module.Item1] = list;
            }
            return dic;
        }

        /// <summary>A deep copy of a parameter dictionary.</summary>
        public static Dictionary<string, List<BaseParam>> Copy(Dictionary<string, List<BaseParam>> dic)
        {
            return dic.ToDictionary(p => p.Key, p => p.Value.Select(v => (BaseParam)v.Clone()).ToList());
        }
    }
}
