using System.Collections.Generic;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// 粘贴能力的接口，用于粘贴的属性及属性值的获得
    /// </summary>
    public interface IPasteable
    {
        /// <summary>
        /// 获取具有结构相同的ViewData类型
        /// </summary>
        List<IViewData> CopyViewDataList { get; }

        /// <summary>
        /// 表征能否粘贴的属性
        /// </summary>
        /// <param name="clipboardDataList">可用于粘贴的属性值</param>
        /// <returns>是否可粘贴</returns>
        bool CanPaste(List<IViewData> clipboardDataList);
        /// <summary>
        /// 进行真正的粘贴操作
        /// </summary>
        /// <param name="clipboardDataList">粘贴操作的具体属性值</param>
        void Paste(List<IViewData> clipboardDataList);
    }
}
