/*
 * Lets tool windows float or dock to any of the four edges, but not into the document area.
 */
using WeifenLuo.WinFormsUI.Docking;

namespace AppBasicForm
{
    /// <summary>
    /// 工具停靠窗口基类
    /// </summary>
    public class ToolWindow : DockContent
    {
        public ToolWindow()
        {
            DockAreas = DockAreas.Float | DockAreas.DockBottom | DockAreas.DockTop | DockAreas.DockLeft | DockAreas.DockRight;
        }
    }
}
