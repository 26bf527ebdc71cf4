/*
 * Lets the user view and change the software access level and password, save them, and send them
 * to the meter. Load fills the boxes from the shared GlobalDefine settings and sets translated
 * captions. The Modify button checks for one digit and six digits, writes both values into the XML
 * file through SaveXML and only then updates GlobalDefine. The Write button, hidden by the
 * designer, builds a frame from the text boxes and sends it; ExplainData later turns the reply's
 * status byte into a message prefixed by _strCommandInfo. The check box switches masking of both
 * boxes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using System.IO;
using System.Media;

namespace AppAutoTest
{
    /// <summary>
    /// Edits the access level and password kept in GlobalSysConfig.xml and the shared settings, and
    /// can send them to the meter.
    /// </summary>
    public class AppLinePassWord : AppAutoBase
    {
        /// <summary>
        /// Passed as the second argument to SendDataToServer and left at 0 throughout this class.
        /// </summary>
        private Int32 _nRtuID = 0;
        /// <summary>
        /// The settings file is looked up next to the application, not in the working directory.
        /// </summary>
        private string configXmlPath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "GlobalSysConfig.xml");
        /// <summary>
        /// One document object is reused by every save; each Load replaces what it held before.
        /// </summary>
        private System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
      
        /// <summary>
        /// Null until the first send; in C# null joined with a string gives just the string, so a
        /// success reply before any send shows only the translated result.
        /// </summary>
        private String _strCommandInfo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtNewAuth;
        private System.Windows.Forms.TextBox txtNewPassWord;
        private System.Windows.Forms.Button butWrite;
        private System.Windows.Forms.Button butModify;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.ComponentModel.IContainer components = null;

        public AppLinePassWord()
        {
            InitializeComponent();

            UIType = ModuleLampType._AppView_PassWord;
        }

        private void AppLinePassWord_Load(object sender, EventArgs e)
        {
            txtNewAuth.Text = Common.GlobalDefine.S().strAuth;
            // An empty stored password leaves the designer's blank text in place.
            if (Common.GlobalDefine.S().strPassWord != "")
                txtNewPassWord.Text = Common.GlobalDefine.S().strPassWord;
            // Captions come from translations keyed by Chinese text, replacing the designer's
            // Chinese captions.
            checkBox1.Text = JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese("显示密码");
            // Starts checked, so both fields show plain text until the user unchecks the box.
            checkBox1.Checked = true;
            label1.Text = JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese("软件权限");
            label2.Text = JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese("软件密码");
            butModify.Text = JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese("修改");
            butWrite.Text = JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese("下发");
        }

        public override void ExplainData(Byte[] pBytes, Int32 nDataLen)
        {
            // A null buffer or negative length returns without showing anything.
            if (pBytes == null || nDataLen < 0) return;

            Int32 index = 8;
            String strInfo = "";
            // Status byte at offset 8: zero reports success, 0xD1 a write error; any other value
            // shows nothing.
            if (pBytes[index] == 0)
            {
                strInfo = _strCommandInfo + JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese("成功!");
                if (LampSServerManage.S()._onShowEvent != null)
                    LampSServerManage.S()._onShowEvent(strInfo, Color.Blue, false);
            }
            // This is a separate if rather than else-if, but since 0 and 0xD1 differ at most one
            // message is shown; this one carries no command prefix.
            if (pBytes[index] == 0xd1)
            {
                strInfo = JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese("写数据异常!");
                if (LampSServerManage.S()._onShowEvent != null)
                    LampSServerManage.S()._onShowEvent(strInfo, Color.Blue, false);
            }
        }


        private void butWrite_Click(object sender, EventArgs e)
        {
            // Only the first nSendBufferLen bytes of DataBuffer are framed, through the length
            // argument below.
            Byte[] DataBuffer = new Byte[5120];
            Byte[] SendBuffer = new Byte[5120];
            Int32 nSendBufferLen = 0;

            // Payload layout: fixed header, access level bytes, a fixed 34 33 33 33 35 separator,
            // then password bytes.
            DataBuffer[nSendBufferLen++] = 0x14;
            DataBuffer[nSendBufferLen++] = 0x10;
            DataBuffer[nSendBufferLen++] = 0x36;
            DataBuffer[nSendBufferLen++] = 0x3F;
            DataBuffer[nSendBufferLen++] = 0x33;
            DataBuffer[nSendBufferLen++] = 0x37;
            DataBuffer[nSendBufferLen++] = 0x35;
            Byte[] Buffer = Common.GlobalBaseFun.Str2HexByte(txtNewAuth.Text);
            for (int j = 0; j < Buffer.Length; j++)
            {
               // Each byte is offset by 0x33 before sending, as in the reset command; a value
               // above 0xCC wraps.
                DataBuffer[nSendBufferLen++] = (byte)(Buffer[j] + 0x33);
            }
            DataBuffer[nSendBufferLen++] = 0x34;
            DataBuffer[nSendBufferLen++] = 0x33;
            DataBuffer[nSendBufferLen++] = 0x33;
            DataBuffer[nSendBufferLen++] = 0x33;
            DataBuffer[nSendBufferLen++] = 0x35;
            // The password sent is whatever the box holds now, saved or not; the Modify checks do
            // not run on this path.
            Byte[] Buffer1 =  Common.GlobalBaseFun.Str2HexByte(txtNewPassWord.Text);
            for (int j = 0; j < Buffer1.Length; j++)
            {
                DataBuffer[nSendBufferLen++] = (byte)(Buffer1[j] + 0x33);
            }
            
            // The meter number comes from the shared settings; a frame length of zero or less
            // sends nothing.
            Int32 Framelen = MakeSendDataFrame(0x0A, 0, Common.GlobalDefine.S().strMeterNo, 0x0D,
                0, false, false, false, DataBuffer, (UInt16)nSendBufferLen, ref SendBuffer);
            if (Framelen > 0)
                 LampSServerManage.S().SendDataToServer(Common._Cmd_Kind._cmd_General, _nRtuID, SendBuffer, Framelen);

            // Stored after sending so the reply handler prefixes its success message with this
            // text.
            _strCommandInfo =JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese("设置密码");
        }

        /// <summary>
        /// Reads the file fresh on each call, so other nodes and edits already on disk are kept
        /// when it is saved back.
        /// </summary>
        private void SaveXML(string strAuth,string strPassWord)
        {
            // Clearing the resolver stops the loader from fetching external DTDs or entities while
            // reading the file.
            doc.XmlResolver = null;
            // A missing or malformed file throws here; nothing in this method catches it, so the
            // exception reaches butModify_Click.
            doc.Load(configXmlPath);

            // Only direct children of the first Config element are updated; if none exists the
            // file is left unwritten. Missing Auth or PassWord nodes are not created.
            System.Xml.XmlNode rootElement = doc.SelectSingleNode("//Config");
            if (rootElement != null)
            {
                // Node names are compared case-sensitively, and every matching child is updated,
                // so two Auth nodes would both get strAuth.
                foreach (System.Xml.XmlNode node in rootElement.ChildNodes)
                {
                    if (node.Name == "Auth")
                    {
                        node.InnerText = strAuth;
                    }
                    else if (node.Name == "PassWord")
                    {
                        node.InnerText = strPassWord;
                    }
                }
                // Saving writes the whole document back over the same path.
                doc.Save(configXmlPath);
            }
        }

        private void butModify_Click(object sender, EventArgs e)
        {
            // Access level must be exactly one digit and the password exactly six digits;
            // MaxLength on the text boxes caps length but does not enforce it.
            if (txtNewAuth.Text.Length != 1)
            {
                MessageBox.Show(JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese("权限长度1"));
                return;
            }
            // Length is checked before content, so a two-character entry such as 12 gets the
            // length message even though it is digits.
            if(!Common.GlobalBaseFun.IsNum(txtNewAuth.Text))
            {
                     MessageBox.Show(JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese("输入全数字"));
                return;
            }

            if (txtNewPassWord.Text.Length != 6)
            {
                MessageBox.Show(JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese("密码长度6"));
                return;
            }
            if(!Common.GlobalBaseFun.IsNum(txtNewPassWord.Text))
            {
                     MessageBox.Show(JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese("输入全数字"));
                return;
            }

            // The file is written before the shared settings change, so a failed save leaves the
            // in-memory values as they were.
            SaveXML(txtNewAuth.Text, txtNewPassWord.Text);
            // From here other screens read the new values; the reset command in AppLampRestart,
            // for one, builds its payload from strPassWord.
            Common.GlobalDefine.S().strAuth = txtNewAuth.Text;
            Common.GlobalDefine.S().strPassWord = txtNewPassWord.Text;
        }

        /// <summary>
        /// Load's Checked = true raises this handler once, since the designer leaves the box
        /// unchecked.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBox1.Checked)
            {
                // The null character turns masking off.
                this.txtNewAuth.PasswordChar = '\0';
                this.txtNewPassWord.PasswordChar = '\0';
            }
            else
            {
                // With '*', every typed character is shown as an asterisk.
                this.txtNewAuth.PasswordChar = '*';
                this.txtNewPassWord.PasswordChar = '*';
            }
        }

        /// <summary>
        /// components is never assigned in this class, so only base.Dispose does any work here.
        /// </summary>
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
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtNewAuth = new System.Windows.Forms.TextBox();
            this.txtNewPassWord = new System.Windows.Forms.TextBox();
            this.butWrite = new System.Windows.Forms.Button();
            this.butModify = new System.Windows.Forms.Button();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(26, 66);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 161;
            this.label2.Text = "软件密码";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(26, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 160;
            this.label1.Text = "软件权限";
            // 
            // txtNewAuth
            // 
            this.txtNewAuth.Location = new System.Drawing.Point(164, 25);
            this.txtNewAuth.MaxLength = 1;
            this.txtNewAuth.Name = "txtNewAuth";
            this.txtNewAuth.Size = new System.Drawing.Size(34, 21);
            this.txtNewAuth.TabIndex = 155;
            // 
            // txtNewPassWord
            // 
            this.txtNewPassWord.Location = new System.Drawing.Point(164, 63);
            this.txtNewPassWord.MaxLength = 6;
            this.txtNewPassWord.Name = "txtNewPassWord";
            this.txtNewPassWord.Size = new System.Drawing.Size(121, 21);
            this.txtNewPassWord.TabIndex = 159;
            // 
            // butWrite
            // 
            this.butWrite.Location = new System.Drawing.Point(151, 124);
            this.butWrite.Name = "butWrite";
            this.butWrite.Size = new System.Drawing.Size(75, 23);
            this.butWrite.TabIndex = 162;
            this.butWrite.Text = "下发";
            this.butWrite.UseVisualStyleBackColor = true;
            this.butWrite.Visible = false;
            this.butWrite.Click += new System.EventHandler(this.butWrite_Click);
            // 
            // butModify
            // 
            this.butModify.Location = new System.Drawing.Point(49, 124);
            this.butModify.Name = "butModify";
            this.butModify.Size = new System.Drawing.Size(75, 23);
            this.butModify.TabIndex = 163;
            this.butModify.Text = "修改";
            this.butModify.UseVisualStyleBackColor = true;
            this.butModify.Click += new System.EventHandler(this.butModify_Click);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(105, 91);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(78, 16);
            this.checkBox1.TabIndex = 164;
            this.checkBox1.Text = "checkBox1";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // AppLinePassWord
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(325, 176);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.butModify);
            this.Controls.Add(this.butWrite);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtNewAuth);
            this.Controls.Add(this.txtNewPassWord);
            this.Name = "AppLinePassWord";
            this.Text = "AppLinePassWord";
            this.Load += new System.EventHandler(this.AppLinePassWord_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
