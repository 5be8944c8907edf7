using System.Collections.Generic;
using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// One output of the matrix mixer: for each matrix input, whether it feeds this output and
    /// its gain (dB x 100). The inputs are the 32 channel slots, the USB player (slot 32 on a
    /// double DSP with Dante, else 21) and the AFC, ANS, AEC and auto mixer outputs (AfcInput to
    /// AmInput). The outputs are the 32 channel slots and the USB recorder (32, or 16).
    /// </summary>
    public class MatrixMixer : BaseParam
    {
        public const int AfcInput = 33;
        public const int AnsInput = 34;
        public const int AecInput = 35;
        public const int AmInput = 36;
        public const int InputCount = 37;

        public List<NotifyValue<bool>> InputMixer = new List<NotifyValue<bool>>();
        public List<NotifyValue<short>> InputGain = new List<NotifyValue<short>>();

        public MatrixMixer()
        {
            for (int i = 0; i < InputCount; i++)
            {
                InputMixer.Add(new NotifyValue<bool>(false));
                InputGain.Add(new NotifyValue<short>(0) { min = -7200, max = 1200 });
            }
        }
    }
}
