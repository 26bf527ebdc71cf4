/*
 * A small form whose picture, when clicked, sends a command and then reports whether the reply
 * shows success. The click builds a payload from three fixed bytes, the configured password (each
 * byte offset by 0x33) and a closing 0x88. It wraps the payload in a frame addressed to the
 * configured meter number, sends it, and stores a label for the command. ExplainData later reads
 * byte 8 of the reply and raises the server manager's show event with that label plus a success or
 * failure word.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using System.Media;

namespace AppAutoTest
{
    public class AppLampRestart : AppAutoBase
    {
        private System.Windows.Forms.PictureBox pictureBox1;
        /// <summary>
        /// Label of the last command sent; ExplainData puts it in front of every result message, so
        /// it is set by the click before any reply is expected.
        /// </summary>
        private String _strCommandInfo = "";
        private System.ComponentModel.IContainer components = null;

        public AppLampRestart()
        {
            InitializeComponent();
            UIType = ModuleLampType._AppView_Restart;
        }
        private void AppLampRestart_Load(object sender, EventArgs e)
        {
          
        }

        public override void ExplainData(Byte[] pBytes, Int32 nDataLen)
        {
            // Returns silently on a null buffer or a negative length.
            if (pBytes == null || nDataLen < 0) return;

            Int32 index = 8;
            String strInfo = "";
              // The reply counts as success only when offset 8 holds 0x9F; any other byte is
              // reported as failure, and both messages use blue with the same false flag.
              if (pBytes[index] == 0x9F)
              {
                  strInfo = _strCommandInfo + JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese("成功!");
                  if (LampSServerManage.S()._onShowEvent != null)
                      LampSServerManage.S()._onShowEvent(strInfo, Color.Blue,false);
              }
             else
              {
                  strInfo = _strCommandInfo + JFBottomDLL.CMutilLanugae.S().GetTranslateNameByChinese("失败!");
                  if (LampSServerManage.S()._onShowEvent != null)
                      LampSServerManage.S()._onShowEvent(strInfo, Color.Blue, false);
              }
          
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            Byte[] DataBuffer = new Byte[5120];
            Byte[] SendBuffer = new Byte[5120];
            Int32 nSendBufferLen = 0;

            // nSendBufferLen is both the write position and the final payload length; the payload
            // starts with three fixed bytes.
            DataBuffer[nSendBufferLen++] = 0x1F;
            DataBuffer[nSendBufferLen++] = 0x05;
            DataBuffer[nSendBufferLen++] = 0x35;

           Byte[] BufferPass =  Common.GlobalBaseFun.Str2HexByte(Common.GlobalDefine.S().strPassWord);
           for (int j = 0; j < BufferPass.Length; j++)
            {
                // Each password byte is sent with 0x33 added; for example 0x12 goes out as 0x45,
                // and a sum past 255 wraps (0xCD goes out as 0x00).
                DataBuffer[nSendBufferLen++] = (byte)(BufferPass[j] + 0x33);
            }
    
           // The payload closes with 0x88; with a two-byte password its length comes to 3 + 2 + 1
           // = 6.
           DataBuffer[nSendBufferLen++] = 0x88;

            // Nothing is sent unless the frame builder returns a positive length.
            Int32 Framelen = MakeSendDataFrame(0x0A, 0, Common.GlobalDefine.S().strMeterNo, 0x0D,
                0, false, false, false, DataBuffer, (UInt16)nSendBufferLen, ref SendBuffer);
            if (Framelen > 0)
                 LampSServerManage.S().SendDataToServer(Common._Cmd_Kind._cmd_General, 0, SendBuffer, Framelen);

            // The label is stored whether or not a frame was sent.
            _strCommandInfo = "恢复出厂设置";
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
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = AppAutoTest.Properties.Resources.Photo;
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(54, 46);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // AppLampRestart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(123, 101);
            this.Controls.Add(this.pictureBox1);
            this.Name = "AppLampRestart";
            this.Text = "AppLampRestart";
            this.Load += new System.EventHandler(this.AppLampRestart_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
