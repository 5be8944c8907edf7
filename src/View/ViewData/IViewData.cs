using System;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// 表示视图的属性窗格描述的数据集合接口,该集合表征了视图的属性信息，该集合中的数据会发生增加和不增加两种情况
    /// </summary>
    public interface IViewData : ICloneable
    {
        /// <summary>
        /// 表示能否从参数的viewData中进行属性值复制操作
        /// </summary>
        /// <param name="viewData">由此值的属性值填充此种类型的属性值</param>
        /// <returns>是否可由viewData进行属性值的复制操作</returns>
        bool CanPaste(IViewData viewData);
        /// <summary>
        /// 从参数viewData中进行属性值复制操作，可能覆盖原有属性值，可能增加属性值
        /// </summary>
        /// <param name="viewData">属性值的来源，具有相同的结构</param>
        void Paste(IViewData viewData);
        /// <summary>
        /// 具有变化结构的属性值恢复初始化操作
        /// </summary>
        /// <param name="inOrOut">反映视图的输入输出类型</param>
        void Reset(EViewType inOrOut);
    }
}
