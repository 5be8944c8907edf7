/*
 * Holds a Dante output channel's settings for a view: mute, gain with its range, sensitivity,
 * meter mode, bypass flags, record flags and a name. The snake_case bypass properties and ChanGain
 * are aliases for the public fields below them, so both names read and write the same NotifyValue.
 * Paste copies sensitivity, the gain range and value, meter mode and mute. Clone combines Paste
 * with separate clones of the gain, valid gain, mute and meter-mode values.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;
using VelteTor.View.ViewData;

namespace VelteTor.View.ViewData
{
    public class DanteOutViewData : ChanViewData<DanteOutViewData>
    {
        public NotifyValue<bool>[] Mix;

        public NotifyValue<bool> Delay_bypass { get => DelayBypass; set => DelayBypass = value; }

        public NotifyValue<bool> Xover_bypass { get => XoverBypass; set => XoverBypass = value; }

        public NotifyValue<bool> Equalizer_bypass { get => EqualizerBypass; set => EqualizerBypass = value; }
        public NotifyValue<bool> Invert_disable { get => InvertDisable; set => InvertDisable = value; }
        public NotifyValue<bool> Limit_bypass { get => LimitBypass; set => LimitBypass = value; }

        public NotifyValue<bool> Mute { get; set; } = new NotifyValue<bool>();
    

        public NotifyValue<string> ChanName { get; set; } = new NotifyValue<string>();
        public NotifyValue<float> MeterValue { get; set; }
        public NotifyValue<int> ValidChanGain { get; set; } = new NotifyValue<int>();
        public NotifyValue<int> ChanGain { get => chanGain; set => chanGain = value; }
        public NotifyValue<int> Sensitivity { get; set; } = new NotifyValue<int>();

        public NotifyValue<bool> IsPreMeter { get; set; } = new NotifyValue<bool>();

        public NotifyValue<int> chanGain = new NotifyValue<int>();
        public NotifyValue<bool> DelayBypass = new NotifyValue<bool>();
        public NotifyValue<bool> EqualizerBypass = new NotifyValue<bool>();
        public NotifyValue<bool> InvertDisable = new NotifyValue<bool>();
        public NotifyValue<bool> LimitBypass = new NotifyValue<bool>();
        public NotifyValue<uint> RecordValued = new NotifyValue<uint>();
        /// <summary>
        /// The array has 32 slots, but no entry is created here, so each one starts as null.
        /// </summary>
        public NotifyValue<bool>[] RecordEnabled = new NotifyValue<bool>[32];
        public NotifyValue<bool> ShowTip = new NotifyValue<bool>();
        public NotifyValue<bool> XoverBypass = new NotifyValue<bool>();



        public override bool CanPaste(IViewData viewData)
        {
            var Src = viewData as DanteOutViewData;
            return Src != null;
        }
        public override void Paste(IViewData viewData)
        {
            var Src = viewData as DanteOutViewData;
            if (Src != null)
            {
                this.Sensitivity.Value = Src.Sensitivity.Value;
                // The source's bounds are assigned before its Value, so the new value is written
                // with the range already taken from the source.
                this.ChanGain.Max = Src.ChanGain.max;
                this.ChanGain.min = Src.ChanGain.min;
                this.ChanGain.Value = Src.ChanGain.Value;
                this.IsPreMeter.Value = Src.IsPreMeter.Value;
                this.Mute.Value = Src.Mute.Value;
            }
        }

        public override object Clone()
        {
            DanteOutViewData clone = new DanteOutViewData();
            // Paste and the channel number apply only when the original has a meter value;
            // otherwise the clone keeps its defaults for both.
            if (this.MeterValue != null)
            {
                clone.Paste(this);
                clone.ChanNumber = this.ChanNumber;
            }

            // These lines replace the objects Paste just wrote into with clones of the original's,
            // so of the pasted values only Sensitivity keeps the object Paste filled.
            if (this.ChanGain != null)
                clone.ChanGain = this.ChanGain.Clone() as NotifyValue<int>;
            if (this.ValidChanGain != null)
                clone.ValidChanGain = this.ValidChanGain.Clone() as NotifyValue<int>;
            if (this.Mute != null)
            {
                clone.Mute = this.Mute.Clone() as NotifyValue<bool>;
            }
            // IsPreMeter is cloned without a null check, so it must be set on the original.
            clone.IsPreMeter = this.IsPreMeter.Clone() as NotifyValue<bool>;

            return clone;
        }
    }
}
