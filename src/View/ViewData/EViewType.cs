namespace VelteTor.View.ViewData
{
	/// <summary>
	/// 设备的类型，输入，输出，或者输入也有输出
	/// </summary>
	public enum EViewType
	{ 
        /// <summary>
        /// 输入设备
        /// </summary>
        In,
        /// <summary>
        /// 输出设备
        /// </summary>
        Out,
        /// <summary>
        /// 输入输出设备
        /// </summary>
        NotInAndOut,
        /// <summary>
        /// Values count from 0: In 0, Out 1, NotInAndOut 2, CustType1 3, up to AmAncDucker 7. None
        /// is fixed at 255, so inserting a member shifts every later value.
        /// </summary>
        CustType1,
        /// <summary>
        /// 输出通道
        /// </summary>
        Mixer,
        /// <summary>
        /// 矩阵混音
        /// </summary>
        MatrixMixer,
        /// <summary>
        /// 回声消除
        /// </summary>
        AfcAesAns,
        /// <summary>
        /// 闪避器
        /// </summary>
        AmAncDucker,
        /// <summary>
        /// 未知
        /// </summary>
        None=255
	}
}
