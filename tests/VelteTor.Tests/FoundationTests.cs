using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tiger.bas.NetData;
using VelteTor.LanguageString;
using Xunit;

namespace VelteTor.Tests
{
    public class FoundationTests
    {
        [Fact]
        public void NotifyValueSetRaisesOnceWithItselfAsSenderButNotOnAnEqualValue()
        {
            var mute = new NotifyValue<bool>(false);
            var senders = new List<object>();
            mute.PropertyChanged += (s, e) => senders.Add(s);
            mute.Value = true;
            mute.Value = true;
            Assert.Equal(new object[] { mute }, senders);
        }

        [Fact]
        public void NotifyValueBoundsAsTheControlsReadThem()
        {
            var gain = new NotifyValue<short>(-2000) { min = -7200, max = 1200 };
            gain.Value = 2000;
            Assert.Equal(1200, gain.Value);
            gain.Value = -9000;
            Assert.Equal(-7200, gain.Value);

            // A knob reads the bounds through Convert.ToInt32 and writes a boxed number of another type.
            INotifyValue knob = gain;
            Assert.Equal(-7200, Convert.ToInt32(knob.Min));
            Assert.Equal(1200, Convert.ToInt32(knob.Max));
            knob.Value = -150.4;
            Assert.Equal((short)-150, gain.Value);

            // Without bounds (min not below max) nothing is clamped.
            var level = new NotifyValue<int>(0);
            level.Value = 123456;
            Assert.Equal(123456, level.Value);
        }

        [Fact]
        public void SwitchingTheLanguageCodeSwitchesTheText()
        {
            int code = Language.Code;
            try
            {
                Language.Code = Array.IndexOf(Language.Cultures, "en-US");
                Assert.Equal("Cancel", Language.StrCancel[Language.Code]);
                Language.Code = Array.IndexOf(Language.Cultures, "zh-CN");
                Assert.Equal("取消", Language.StrCancel[Language.Code]);
            }
            finally
            {
                Language.Code = code;
            }
        }

        [Fact]
        public void EveryLanguageKeyHasTextInEveryLanguage()
        {
            FieldInfo[] keys = typeof(Language).GetFields(BindingFlags.Public | BindingFlags.Static)
                .Where(f => f.FieldType == typeof(string[]) && f.Name != nameof(Language.Cultures)).ToArray();
            Assert.True(keys.Length > 200);
            foreach (FieldInfo key in keys)
            {
                string[] texts = (string[])key.GetValue(null);
                Assert.True(texts.Length == Language.Cultures.Length && texts.All(t => !string.IsNullOrWhiteSpace(t)), key.Name);
            }
        }
    }
}
