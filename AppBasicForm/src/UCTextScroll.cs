/*
 * Scrolls text lines upward inside a label, wrapping each to the label width and sending lines
 * that leave the top back below the others, so the text loops. AddNewLine stores lines in a
 * 51-slot ring with a starting Y from the running count of wrapped rows. A caller drives motion
 * through MoveText. The paint handler records the lowest drawn Y, which CalcLinePos uses as the
 * re-entry point.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AppBasicForm
{
    public class UCTextScroll : UserControl
    {
        private const int _lineNum = 51;
        private System.Windows.Forms.Label lblCtrlText;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Slot 0 holds a blank placeholder and is never overwritten; lines go in slots 1 to 50.
        /// </summary>
        private string[] _TextContent = new string[_lineNum];
        private int[] _TextLinePos = new int[_lineNum];

        private int _currentNum = 1;
        private int _lineTextNum = 1;
        private int _lineShowNum = 1;
        private System.Drawing.Point _PaintPoint;

        private int _linePos = 0;
        private System.Drawing.Font _font;

        private bool _redrawStop = false;

        private int _factRowNum = 0;
        private int _maxLinePos = 0;

        public UCTextScroll()
        {
            InitializeComponent();
            _font = lblCtrlText.Font;
            _PaintPoint = lblCtrlText.Location;
            // Text starts at the label's vertical middle: with the designer height of 290 that is
            // Y 145.
            _PaintPoint.Y = lblCtrlText.Location.Y + lblCtrlText.Height / 2;
            _TextContent[0] = "   ";
            InitWindows();
        }

        private void InitWindows()
        {
            Size size = TextRenderer.MeasureText("我", _font);
            // Assumes about 12 pixels per character; the designer width of 323 gives 26 per row.
            _lineTextNum = Math.Max(1, lblCtrlText.Width / 12);//一行最大字符数
            _lineShowNum = Math.Max(1, lblCtrlText.Height / _font.Height - 2);//能显示的行数  
            AddNewLine("你好！2013年里我们一起努力！实现中华民族的伟大复兴！智能控制管理系统!");
            AddNewLine("加油加油再加油！");
            AddNewLine("人生太短，朝夕相争！");

            AddNewLine("卜算子·咏梅");
            AddNewLine("驿外断桥边");
            AddNewLine("寂寞开无主");
            AddNewLine("已是黄昏独自愁");
            AddNewLine("更著风和雨");
            AddNewLine("无意苦争春");
            AddNewLine("一任群芳妒");
            AddNewLine("零落成泥碾作尘");
            AddNewLine("只有香如故");
            AddNewLine("闻道黄龙戍，频年不解兵。");
            AddNewLine("可怜闺里月，长在汉家营。");
            AddNewLine("少妇今春意，良人昨夜情。");
            AddNewLine("谁能将旗鼓，一为取龙城。");
            AddNewLine("宝鼎现·春月");
            AddNewLine("红妆春骑,踏月影、竿旗穿市。望不尽楼台歌舞，习习香尘莲步底。箫声断，约彩鸾归去，未怕金吾呵醉。甚辇路喧阗且止，听得念奴歌起。");
            AddNewLine("父老犹记宣和事，抱铜仙、清泪如水。还转盼沙河多丽。滉漾明光连邸第，帘影动、散红光成绮。月浸葡萄十里。看往来神仙才子，肯把菱花扑碎？");
            AddNewLine("肠断竹马儿童，空见说、三千乐指。等多时、春不归来，到春时欲睡。又说向灯前拥髻，暗滴鲛珠坠。便当日亲见《霓裳》，天上人间梦里。");
        }

        /// <summary>
        /// 应该已经移出的行的位置换到面板行首
        /// </summary>
        private void CalcLinePos()
        {
            // Each tick lifts every line one pixel; a line whose Y reaches 0 or less moves to
            // _maxLinePos, so it reappears under the rest.
            for (int i = 0; i < _currentNum; i++)
            {
                _TextLinePos[i]--;
                if (_TextLinePos[i] <= 0)
                {
                    _TextLinePos[i] = _maxLinePos;
                }
            }
        }

        public  void AddNewLine(string strText)
        {
             // Counts slot 0, so it starts at 1 and stops rising at 51, every slot.
             if (_currentNum >= _lineNum) _currentNum = _lineNum; else _currentNum++;

            // After the ring wraps to 0, writing resumes at slot 1, so slot 0 is skipped.
            if (_linePos == 0) _linePos = 1;
            _TextContent[_linePos] = strText;
            // Y is the start point plus all rows used so far, each font height plus 2 pixels.
            // _factRowNum is never reset, so after a wrap a reused slot starts below every earlier
            // line.
            _TextLinePos[_linePos] = _PaintPoint.Y + _factRowNum * (_font.Height + 2);

            // Rows round up: at 26 characters per row, a 30-character line takes 30/26 = 1 row
            // plus 1 for the remainder, 2 in all.
            _factRowNum += _TextContent[_linePos].Length / _lineTextNum;
            if (_TextContent[_linePos].Length % _lineTextNum != 0) _factRowNum++;
            _linePos++;
            _linePos %= _lineNum;
        }

        public void MoveText()
        {
            // While the mouse is over the label, positions stay fixed but the control still
            // repaints.
            if (!_redrawStop)
            {
                CalcLinePos();
            }
            this.Refresh();
        }

        private void lblCtrlText_Paint(object sender, PaintEventArgs e)
        {
            // A _currentNum of 1 means only the placeholder is stored.
            if (_currentNum <= 1) return;//还没有数据

            Label ctrl = sender as Label;
            Point p = _PaintPoint;
            _maxLinePos = 0;
            string strSend = "";
            string strLine = "";
            string strText = "";

            for (int i = 0; i < _currentNum; i++)
            {
                strText = _TextContent[i];
                if (strText != null && strText.Length > 0)
                {
                    strSend = strText;
                    p.Y = _TextLinePos[i];
                    while (strSend.Length > 0)//换行显示
                    {
                        strLine = strSend.Substring(0, Math.Min(strSend.Length, _lineTextNum));
                        e.Graphics.DrawString(strLine, ctrl.Font, Brushes.Red, p);
                        p.Y += _font.Height + 2;
                        // _maxLinePos is rebuilt on each paint as the Y just below the lowest
                        // drawn row.
                        if (_maxLinePos < p.Y) _maxLinePos = p.Y;
                        strSend = strSend.Substring(strLine.Length);
                    }
                }
            }
            e.Dispose();
        }

        private void lblCtrlText_MouseEnter(object sender, EventArgs e)
        {
            _redrawStop = true;
        }

        private void lblCtrlText_MouseLeave(object sender, EventArgs e)
        {
            _redrawStop = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblCtrlText = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblCtrlText
            // 
            this.lblCtrlText.BackColor = System.Drawing.Color.Khaki;
            this.lblCtrlText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCtrlText.Location = new System.Drawing.Point(0, 0);
            this.lblCtrlText.Name = "lblCtrlText";
            this.lblCtrlText.Size = new System.Drawing.Size(323, 290);
            this.lblCtrlText.TabIndex = 0;
            this.lblCtrlText.Paint += new System.Windows.Forms.PaintEventHandler(this.lblCtrlText_Paint);
            this.lblCtrlText.MouseEnter += new System.EventHandler(this.lblCtrlText_MouseEnter);
            this.lblCtrlText.MouseLeave += new System.EventHandler(this.lblCtrlText_MouseLeave);
            // 
            // UCTextScroll
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblCtrlText);
            this.Name = "UCTextScroll";
            this.Size = new System.Drawing.Size(323, 290);
            this.ResumeLayout(false);
        }
    }
}
