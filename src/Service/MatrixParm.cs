namespace VelteTor.Service
{
    /// <summary>
    /// 维系矩阵的总路数和当前选择的路数
    /// </summary>
    public struct MatrixParm
    {
        /// <summary>
        /// 总路数
        /// </summary>
        public int TotalInNum;
        /// <summary>
        /// 当前总路数
        /// </summary>
        public int TotalOutnum;
        /// <summary>
        /// 当前查看的路数
        /// </summary>
        public int CurInIndex;
        /// <summary>
        /// As a struct it is copied on assignment, and a default instance has all four fields zero.
        /// </summary>
        public int CurOutIndex;
    }
}
