using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// A signal router: the source chosen for each of its outputs.
    /// </summary>
    public class Router : BaseParam
    {
        public NotifyValue<int>[] RouterOuterArray = new NotifyValue<int>[4];

        public Router()
        {
            for (int i = 0; i < RouterOuterArray.Length; i++)
                RouterOuterArray[i] = new NotifyValue<int>(0);
        }
    }
}
