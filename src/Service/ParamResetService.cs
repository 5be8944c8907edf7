/*
 * Keeps a static copy of the current vertex's backed-up DSP parameter lists, keyed by string. The
 * static constructor creates the dictionary and subscribes to the vertex's topology load,
 * default-load and save events, so calling the empty Init is enough to make that setup run.
 * UpdateBackupParamDic refills the copy on request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Tiger.bas.DspParams;
using Tiger.bas.Manager;

namespace VelteTor.Service
{
    public class ParamResetService
    {
        static ParamResetService()
        {
            DspParamBackupDic = new Dictionary<string, List<BaseParam>>();
            DevManager.CurrentVertex.LoadTopoed += CurrentVertex_LoadTopoed;
            DevManager.CurrentVertex.LoadDefaultTopoed += CurrentVertex_LoadDefTopoed;
            DevManager.CurrentVertex.SaveTopoed += CurrentVertex_SaveTopoed;
        }

        public static Dictionary<string, List<BaseParam>> DspParamBackupDic { get; private set; }
        public static void Init()
        {
        }

        static void CurrentVertex_SaveTopoed(object sender, EventArgs e)
        {
        }

        private static void CurrentVertex_LoadTopoed(object sender, NetEventArgs e)
        {
        }

        private static void CurrentVertex_LoadDefTopoed(object sender, NetEventArgs e)
        {

        }

        public static void UpdateBackupParamDic(uint topokey)
        {
            // Clearing first means keys no longer in the source do not survive; each list is
            // rebuilt from Clone results rather than holding the live parameter objects.
            DspParamBackupDic.Clear();
            foreach (var v in DevManager.CurrentVertex.BackUpDspParamDic)
                DspParamBackupDic.Add(v.Key, v.Value.Select(p => (BaseParam) p.Clone()).ToList());
        }
    }
}
