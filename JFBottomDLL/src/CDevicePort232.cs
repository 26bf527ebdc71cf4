/*
 * Drives one serial port through the CDeviceBase hooks and adds direct send, request-reply and
 * event helpers. Each constructor builds a SerialPort with 8192-byte read and write buffers and
 * RTS on, but leaves it closed. OpenIODev opens the port only when its name is in the system port
 * list, and that list is rescanned at most once a minute. ReadIODev and WriteIODev swallow port
 * exceptions and report byte counts instead. SendCommand and DataReceived share ReceiveEventFlag:
 * while a command waits for its reply, DataReceived leaves incoming bytes in the buffer, so the
 * reply is not consumed and raised as a Received event.
 */
using System;
using System.Linq;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;

namespace JFBottomDLL
{
    public class CDevicePort232:CDeviceBase
    {
        public SerialPort port;
        /// <summary>
        /// The byte arguments are cast straight to the enums, so veri 0 to 4 gives None, Odd, Even,
        /// Mark or Space, and stopbit 1 gives StopBits.One; the port is not opened here.
        /// </summary>
        public CDevicePort232(string dev, int baudrate, byte databit, byte stopbit, byte veri)
        {
            if (port == null)
            {
                port = new SerialPort(dev,baudrate,(Parity)veri,databit,(StopBits)stopbit);
                port.WriteBufferSize = 8192;
                port.ReadBufferSize=8192;
            }
            else
                port.Close();
            //RtsEnable 控制着发送的条件和状态，*功能很强大

            port.RtsEnable = true;

        }
        public CDevicePort232(string sPortName,int  baudrate,Parity parity,int databit,StopBits StopBits)
        {
            if (port == null)
            {
                
                port = new SerialPort(sPortName, baudrate, parity, databit, StopBits);
                port.WriteBufferSize = 8192;
                port.ReadBufferSize = 8192;
             }
            else
                port.Close();
            //RtsEnable 控制着发送的条件和状态，*功能很强大

            port.RtsEnable = true;
        }
        /// <summary>
        /// The finalizer closes the port if it is still open when the object is collected; a
        /// constructor that threw left no port.
        /// </summary>
        ~CDevicePort232()
        {
            if (port != null) Close();
        }
        public override bool IfOpen()
        {
            return port.IsOpen;
        }
        /// <summary>
        /// Unlike OpenIODev, this opens without checking the port list and lets any exception reach
        /// the caller.
        /// </summary>
        public void Open()
        {  
             if (!port.IsOpen)
            {
                port.Open();
               
            }     
        }
        public void ResetPortNo(string sPortName)
        {
            // The port is closed first because SerialPort refuses a PortName change while open;
            // callers must reopen it afterwards.
            Close();
            port.PortName=sPortName; 
        }
        public void Close()
        {
            if (port.IsOpen)
            {
                
                port.Close();
                
            }
        }
        /// <summary>
        /// Declared with an int handle; Win32 fills the DCB below with the current settings of that
        /// comm handle.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool GetCommState(int hFile, ref DCB lpDCB);
   

        //发送数据
        public void SendData(byte[] data)
        {

            //重新连接后直接开始发送数据
            if (port.IsOpen)
            {
               
                // When the port is closed the data is dropped silently; write exceptions are not
                // caught here.
                port.Write(data, 0, data.Length);

            }
        }


        #region 当前设备
        /// <summary>
        /// Accepts only a six-byte frame 0x06 0x30 X Y 0x0D 0x0A and switches the port to X's baud
        /// rate with 7 data bits, even parity and one stop bit; any other frame changes nothing.
        /// </summary>
        public void ChangeParaBaudRate(byte []buf,int len)
        {
            
                //格式为 {0x06,0x30,0x32,0x30,0x0d,0x0a}  2 表示1200
                if (len == 6)
                {
                    if (buf[0] == 0x06 && buf[1] == 0x30 && buf[4] == 0x0d && buf[5] == 0x0a)
                    {
                        // Y of 0x30 waits 300 ms and 0x31 waits 200 ms before the change; any
                        // other Y changes without waiting.
                        if (buf[3] == 0x30)
                            Thread.Sleep(300);
                        else if (buf[3] == 0x31)
                            Thread.Sleep(200);
                        // Unlisted X values keep this 4800 default. Example:
                        // {0x06,0x30,0x32,0x30,0x0d,0x0a} sleeps 300 ms, matches 0x32 and sets
                        // 1200 baud.
                        int baudrate = 4800;
                       
                        switch(buf[2])
                        {  
                            case 0x30:
                                baudrate=300;
                                break;
                            case 0X31:
                                baudrate=600;
                                break;
                            case 0X32://1200
                                baudrate=1200;
                                break;
                            case 0X33:
                                baudrate=2400;
                                break;
                            case 0X34://4800
                                baudrate=4800;
                                break;
                            case 0X35:
                                baudrate=9600;
                                break;
                            case 0X36:
                                baudrate=19200;
                                break;
                        }
                        // SetComPara shows a message box rather than throwing if the port rejects
                        // a value.
                        SetComPara(baudrate, StopBits.One, Parity.Even, 7);
                    }
                }
        }
        /// <summary>
        /// Builds "name (baud-databits-stopbits-parity)". The parity word comes from CMutilLanugae,
        /// and stop bits print as the enum's number (One is 1, Two is 2). Mark or Space parity
        /// leaves the parity part empty.
        /// </summary>
        public void GetComPara(ref string strCommInfo)
        {
            
            // Indexed by Parity's numeric value, None 0 through Space 4, so the order must match
            // the enum.
            string[] m_szCom = new string[5] { "None", "Odd", "Even", "Mark", "Space" };
            string par="";
            
            if (m_szCom[Convert.ToByte(port.Parity)] == "None")
            {
               par= CMutilLanugae.S().GetTranslateNameByChinese("无");
            }
            if (m_szCom[Convert.ToByte(port.Parity)] == "Odd")
            {
                par=CMutilLanugae.S().GetTranslateNameByChinese("奇");
            }
            if (m_szCom[Convert.ToByte(port.Parity)] == "Even")
            {
                par = CMutilLanugae.S().GetTranslateNameByChinese("偶");
            }
            strCommInfo = string.Format("{0} ({1}-{2}-{3}-{4})", port.PortName, port.BaudRate, port.DataBits, (byte)port.StopBits, par);

        }
        
        /// <summary>
        /// Properties are assigned one by one, so if one throws, the ones before it stay changed;
        /// the result is true even then.
        /// </summary>
        public virtual bool SetComPara(int BaudRate, StopBits StopBits, Parity Parity, byte DataBits)
        {
            try
            {
                
                port.BaudRate = BaudRate;
                port.StopBits = StopBits;
                port.Parity = Parity;
                port.DataBits = DataBits;
            }
            catch(Exception)
            {
                MessageBox.Show(CMutilLanugae.S().GetTranslateNameByChinese("参数设置错误"));

            }
            return true;
            
        }
        /// <summary>
        /// Starts ten minutes in the past so the first CheckPortIfHave call always scans the port
        /// list.
        /// </summary>
        private  DateTime _lastCheckTime=DateTime.Now-new TimeSpan(0,10,0);
        public bool _bHave=false;
        private bool CheckPortIfHave()
        {
            // Within a minute of the last scan the cached answer is returned, so a port plugged in
            // or removed in that window is not seen until the next scan.
            if ((DateTime.Now - _lastCheckTime).TotalMinutes < 1)
                return _bHave;
             bool hasfound=false;
             string[] pPortNames = SerialPort.GetPortNames();
             foreach (string p in pPortNames)
             {
                 // Names must match exactly, including case.
                 if (p == port.PortName)
                 {
                     hasfound = true;
                     break;
                 }
             }
             _lastCheckTime=DateTime.Now;
             _bHave=hasfound;
             return hasfound;
            
        }
        public override void OpenIODev()
        {
            try
            {
                // Does nothing when the port is not listed; Close before Open makes the call a
                // reopen when the port is already open.
                if (CheckPortIfHave())
                {
                    port.Close();
                    port.Open();
                }
            }
            catch 
            {
                
                // On any failure the port object is disposed, and the field keeps that disposed
                // instance.
                port.Dispose();
            }
        }
        public override void CloseIODev()
        {
            try
            {
                port.Close();    
            }
            catch
            {
                
            }
        }
        
      
        public override int ReadIODev(byte[] buf,int maxlen)
        {
            try
            {
                // Reads at most what is already buffered, without waiting. It returns the count it
                // asked for rather than Read's own return, and 0 if the port is closed or any call
                // throws.
                int nReadCount=Math.Min(maxlen,port.BytesToRead);
                port.Read(buf, 0, nReadCount);
                return nReadCount;
            }
            catch 
            {
                
            }
            return 0;
        }
        public override int WriteIODev(byte[] buf, int len)
        {
            if (port.IsOpen)
            {
                try
                {
                    
                    port.Write(buf,0,len);
                }
                catch 
                {
                    
                }
               
                // len is reported even when Write threw and the exception was swallowed.
                return len;
            }
            else
                return 0;
        }
        #endregion

        public event PortDataReceivedEventHandle Received;
        public event SerialErrorReceivedEventHandler Error;
        /// <summary>
        /// True only while SendCommand waits for its reply; DataReceived checks it and stays out of
        /// the way.
        /// </summary>
        public bool ReceiveEventFlag = false;
     
        public void SendData(byte[] data, int offset, int count)
        {
            //重新连接后直接开始发送数据
            if (port.IsOpen)
            {                
                port.Write(data, offset, count);
            }
        }

        /// <summary>
        /// Returns -1 when closed; otherwise the number of bytes read into ReceiveData, which is
        /// either its full length or 0 if that many did not arrive in time.
        /// </summary>
        public int SendCommand(byte[] SendData, ref byte[] ReceiveData, int Overtime)
        {
            if (port.IsOpen == false)
            {
                
                return -1;
            }

            ReceiveEventFlag = true;
            // Stale input is discarded so only bytes arriving after this command count toward the
            // reply.
            port.DiscardInBuffer();
            try
            {
                port.Write(SendData, 0, SendData.Length);
            }
            catch
            {
                // A failed write hands incoming data back to DataReceived.
                ReceiveEventFlag = false;
                throw;
            }

            int i = 0;
            int ReadLen = 0;
            // Overtime counts 1 ms sleeps, so a wait with no reply lasts at least about Overtime
            // milliseconds. Example: ReceiveData of 8 bytes with Overtime 500 stops as soon as 8
            // bytes wait; if only 5 come, the result is 0 and those 5 stay buffered.
            while (i++ < Overtime)
            {
                if (port.BytesToRead >= ReceiveData.Length)
                    break;

                Thread.Sleep(1);
            }

            if (port.BytesToRead >= ReceiveData.Length)
                ReadLen = port.Read(ReceiveData, 0, ReceiveData.Length);

            // From here DataReceived again passes incoming bytes on to Received.
            ReceiveEventFlag = false;
            return ReadLen;
        }

        /// <summary>
        /// 通信接收错误
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ErrorEvent(object sender, SerialErrorReceivedEventArgs e)
        {
            // Forwards the port error to Error subscribers with the same sender and arguments.
            if (Error != null) Error(sender, e);
        }

        /// <summary>
        /// 当接收到数据时响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (ReceiveEventFlag == true)//正在接收操做中，什么也不做
                return;
            // Takes everything buffered at this moment into a new array; with no Received
            // subscriber, the bytes are read and then discarded.
            byte[] bytes = new byte[port.BytesToRead];
            port.Read(bytes, 0, bytes.Length);
            if (Received != null) Received(sender, new PortDataReceiveEventArgs(bytes));
        }
        public bool IsOpen()
        {
            return port.IsOpen;
        }
    }
    /// <summary>
    /// 数据接收事件
    /// </summary>
    public class PortDataReceiveEventArgs : EventArgs
    {
        /// <summary>
        /// 存储接收到的数据
        /// </summary>
        private byte[] data;
        
        public PortDataReceiveEventArgs()
        {
            // With this constructor Data stays null until it is set.
            data = null;
        }

        public PortDataReceiveEventArgs(byte[] data)
        {
            // Keeps the caller's array itself, so later changes to that array show through Data.
            this.data = data;
        }

        /// <summary>
        /// 获取接收的数据
        /// </summary>
        public byte[] Data
        {
            get { return data; }
            set{data=value;}
        }
    }

    /// <summary>
    /// 串口数据接收事件委托
    /// </summary>
    public delegate void PortDataReceivedEventHandle(object sender, PortDataReceiveEventArgs e);

    /// <summary>
    /// Win32串口设备控制块（GetCommState）
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DCB
    {
        /// <summary>
        /// Win32 expects the size of the struct in this field.
        /// </summary>
        public int DCBlength;
        public int BaudRate;
        /// <summary>
        /// Win32 packs the DCB's one-bit and two-bit settings, such as binary mode, parity checking
        /// and flow control, into this single 32-bit value.
        /// </summary>
        public uint Flags;
        public ushort wReserved;
        public ushort XonLim;
        public ushort XoffLim;
        public byte ByteSize;
        public byte Parity;
        public byte StopBits;
        public sbyte XonChar;
        public sbyte XoffChar;
        public sbyte ErrorChar;
        public sbyte EofChar;
        public sbyte EvtChar;
        public ushort wReserved1;
    }
}
