/*
 * A borderless base form whose subclasses override the empty virtual hooks to react to selection,
 * tree-node and language changes, and whose messages reach the host only through the handler
 * stored in msgEventHandle. Add_TabPage uses tabControlCheckHave to look for a tab with the same
 * caption, and otherwise adds a tab and hosts a form in it through Show_InTabPage.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Common;


namespace AppBasicForm
{
    public partial class RightMainForm : Form
    {
        public delegate void TranMessageDelegate(int nType, Object objContent, Color color, bool bAddWidth);

        public AppModuleType _appSysType;
        public AppModuleType _appModuleType;
        public ObjDevDefine _appObjectType;
        public int _nAppObjectID;        
        public TranMessageDelegate msgEventHandle;

        public RightMainForm()
      {
            InitializeComponent();
     }
        public virtual void ObjectSelectChanged(AppModuleType sysType, AppModuleType moduleType, int nObjID, ObjDevDefine ObjType)
        {
        }

        public virtual void ObjTreeNodeChanged(ObjDevDefine ObjType, int nObjID)
        {
        }
        /// <summary>
        /// 语言转化 重绘文字
        /// </summary>
        public virtual void ReShowLanuageText()
        {

        }
        public void TranMessage(int nType, object objMSG, Color color, bool bAddWidth)
        {
            // With no handler assigned, the message is dropped without error.
            if (msgEventHandle != null)
                msgEventHandle(nType, objMSG, color, bAddWidth); 
        }
        /// <summary>
        /// 往TtableCtrl中添加一个page。
        /// 新添加的page呈seletedTab状态。
        /// 该page的Controls[0]是myForm。
        /// </summary>
        /// <param name="tbCtrl">待添加的TableCtrl</param>
        /// <param name="str">page的标签名</param>
        /// <param name="myForm">切换到的Winform窗体，窗体句柄插入到page.Contrls[0]</param>
        /// <returns>已存在同名page时返回其索引index，否则返回-1。</returns>
        public int Add_TabPage(TabControl tbCtrl, String str, Form myForm)
        {
            int nSelectIndex = -1;
            if (tbCtrl == null)
                return nSelectIndex;
            // When the caption already exists, nothing is selected or shown and the caller only
            // gets the existing index.
            if (!tabControlCheckHave(tbCtrl, str, ref nSelectIndex))
            {
                tbCtrl.TabPages.Add(str);
                // The new page is last, so Count - 1 selects it and SelectedTab then refers to it
                // for the next call.
                tbCtrl.SelectTab(tbCtrl.TabPages.Count - 1);
                Show_InTabPage(tbCtrl.SelectedTab, myForm);
            }
            return nSelectIndex;
        }

        /// <summary>
        /// 把myForm显示在page中，填满page。
        /// </summary>
        public void Show_InTabPage(TabPage page, Form myForm)
        {
            myForm.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            myForm.Dock = System.Windows.Forms.DockStyle.Fill;
            // A top-level form cannot be made a child control, so this must precede setting
            // Parent.
            myForm.TopLevel = false;
            myForm.Show();
            myForm.Parent = page;
        }

        public bool tabControlCheckHave(TabControl tab, String tabName, ref int nSelectIndex)
        {
            // The comparison is case-sensitive and the first match wins: for tabs "A" and "B",
            // searching "B" sets the index to 1 and returns true.
            for (int i = 0; i < tab.TabCount; i++)
            {
                if (tab.TabPages[i].Text == tabName)
                {
                    nSelectIndex = i;
                    return true;
                }
            }
            return false;
        }
    }
}
