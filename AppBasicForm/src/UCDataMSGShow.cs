/*
 * Shows messages in a read-only rich text box and appends each one as a line in its own color.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AppBasicForm
{
    /// <summary>
    /// 通讯报文显示控件：每条信息按其颜色追加一行
    /// </summary>
    public class UCDataMSGShow : UserControl
    {
        private RichTextBox richTextBox1 = new RichTextBox();

        public UCDataMSGShow()
        {
            richTextBox1.Dock = DockStyle.Fill;
            richTextBox1.ReadOnly = true;
            Controls.Add(richTextBox1);
        }

        public void ShowClientTextAMessage(string text, Color color)
        {
            // Putting the caret at the end and setting its color first makes the appended text
            // take that color.
            richTextBox1.SelectionStart = richTextBox1.TextLength;
            richTextBox1.SelectionColor = color;
            richTextBox1.AppendText(text + "\n");
        }

        public void Clear()
        {
            richTextBox1.Clear();
        }

    }

    /// <summary>
    /// 报文解析显示控件
    /// </summary>
    public class UCExplainShow : Control
    {
    }
}
