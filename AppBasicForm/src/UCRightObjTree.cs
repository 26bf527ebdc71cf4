/*
 * Shows a docked tree view; Load calls InitWindows, which is empty, so the tree keeps its
 * designer-built nodes.
 */
using System;
using System.Windows.Forms;

namespace AppBasicForm
{
    public partial class UCRightObjTree : UserControl
    {
        public UCRightObjTree()
        {
            InitializeComponent();
        }

        private void UCRightObjTree_Load(object sender, EventArgs e)
        {
            InitWindows();
        }
        private void InitWindows()
        {

        }
    }
}
