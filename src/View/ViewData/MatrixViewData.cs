using System.Collections.Generic;
using System.Linq;
using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The matrix mixer: per input and output (first index the input, MatrixMixer's numbering)
    /// whether it is routed and its gain, shared with the matrix's outputs; the channel names;
    /// and, per input, whether it feeds the AFC, ANS, AEC and auto mixer (ExtMixer rows 0 to 3,
    /// shared with those blocks' routing), where the AM input (AlgIndex) of the AFC, ANS and AEC
    /// rows says whether the auto mixer feeds that block.
    /// </summary>
    public class MatrixViewData : ViewData<MatrixViewData>
    {
        public List<MatrixMixer> MatrixParam;
        public NotifyValue<bool>[,] MixMatrixValues;
        public NotifyValue<short>[,] MixMatrixGain;
        public NotifyValue<string>[] InputChanName;
        public NotifyValue<string>[] DanteInChanName;
        public NotifyValue<string>[] OutputChanName;
        public NotifyValue<string>[] DanteOutChanName;
        public NotifyValue<bool>[][] ExtMixer;
        public NotifyValue<int> AlgIndex = new NotifyValue<int>(MatrixMixer.AmInput);
        public NotifyValue<int> AfcIndex = new NotifyValue<int>(MatrixMixer.AfcInput);
        public NotifyValue<int> AnsIndex = new NotifyValue<int>(MatrixMixer.AnsInput);
        public NotifyValue<int> AecIndex = new NotifyValue<int>(MatrixMixer.AecInput);
        public NotifyValue<int> AmIndex = new NotifyValue<int>(MatrixMixer.AmInput);

        /// <summary>The matrix over its outputs, with the AFC, ANS, AEC and auto mixer routing.</summary>
        public MatrixViewData(List<MatrixMixer> outputs, Mixer afc, Mixer ans, Mixer aec, Mixer autoMixer)
        {
            MatrixParam = outputs;
            MixMatrixValues = new NotifyValue<bool>[MatrixMixer.InputCount, outputs.Count];
            MixMatrixGain = new NotifyValue<short>[MatrixMixer.InputCount, outputs.Count];
            for (int o = 0; o < outputs.Count; o++)
            {
                for (int i = 0; i < MatrixMixer.InputCount; i++)
                {
                    MixMatrixValues[i, o] = outputs[o].InputMixer[i];
                    MixMatrixGain[i, o] = outputs[o].InputGain[i];
                }
            }
            ExtMixer = new[] { ExtRow(afc, afc.DuckerMixer), ExtRow(ans, ans.DuckerMixer), ExtRow(aec, aec.DuckerMixer), ExtRow(autoMixer, new NotifyValue<bool>(false)) };
        }

        /// <summary>
        /// A block's inputs over the matrix inputs: the channel slots from its routing, the AM
        /// input the given value, the other inputs (which feed no block) always off.
        /// </summary>
        private static NotifyValue<bool>[] ExtRow(Mixer block, NotifyValue<bool> fromAutoMixer)
        {
            NotifyValue<bool>[] row = new NotifyValue<bool>[MatrixMixer.InputCount];
            for (int i = 0; i < row.Length; i++)
                row[i] = i < block.InputMixer.Count ? block.InputMixer[i] : new NotifyValue<bool>(false);
            row[MatrixMixer.AmInput] = fromAutoMixer;
            return row;
        }

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is MatrixViewData;
        }

        /// <summary>Takes the routes and gains; the names and the blocks' routing stay.</summary>
        public override void Paste(IViewData viewData)
        {
            var Src = viewData as MatrixViewData;
            if (Src != null)
            {
                for (int o = 0; o < MatrixParam.Count && o < Src.MatrixParam.Count; o++)
                    MatrixParam[o].SetParamValue(Src.MatrixParam[o]);
            }
        }

        public override object Clone()
        {
            return new MatrixViewData(MatrixParam.Select(p => (MatrixMixer)p.Clone()).ToList(), new Mixer(), new Mixer(), new Mixer(), new Mixer())
            {
                InputChanName = InputChanName,
                DanteInChanName = DanteInChanName,
                OutputChanName = OutputChanName,
                DanteOutChanName = DanteOutChanName,
            };
        }
    }
}
