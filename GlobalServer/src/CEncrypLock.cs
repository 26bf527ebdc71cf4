/*
 * Checks a hardware encryption lock through a native library and ends the process when the lock
 * reports that the software can't be used. Init reads the key number, customer number and
 * application name from the lock, and exits with a message if that read fails. It then initialises
 * the library with those values and polls GetCurrentIfCanUse until it succeeds or returns error
 * text. On success it hands the 20-byte name buffer, refilled by GetAppName, to CCommServer as the
 * software tag and starts a thread that keeps polling in DoWork. Each failure path starts a thread
 * that exits after three seconds, so the process ends even if the message box is left open.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Common;

namespace GlobalServer
{
    public  class CEncrypLock
    {
        [DllImport("EncryptLockDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool InitEncryptLock(string szKeyNo, string szCustomerNo, string szAppName);
        [DllImport("EncryptLockDLL.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern bool GetCurrentIfCanUse(StringBuilder pErrorInfo);
        [DllImport("EncryptLockDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool SetLockPara(string szKeyNo, string szCustomerNo, string szAppName);
        [DllImport("EncryptLockDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ExitEncryptLock();
        [DllImport("EncryptLockDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetAppName(Byte[] szAppName);
        [DllImport("EncryptLockDLL.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetEncryptLockInfo(Byte[] szKeyNo, Byte[] szCustomerNo, Byte[] szAppName);
        /// <summary>
        /// DoWork keeps polling for as long as this stays false.
        /// </summary>
        public static Boolean IfCanUse = false;
        public static void DoWork()
        {
            // Receives the library's error text. While the text is empty, a false result is
            // treated as "not usable yet" and polling continues; any text ends the process.
            StringBuilder strError = new StringBuilder(1024);
            while (IfCanUse == false)
            {
                if (GetCurrentIfCanUse(strError) == false)
                {
                    if (strError.ToString() != "")
                    {
                        // The exit thread starts before the modal message box, so the process ends
                        // after three seconds whether or not the user closes the box.
                        Thread th = new Thread(tuichu);
                        th.Start();
                        System.Windows.Forms.MessageBox.Show(strError.ToString(), "Notice");
                        System.Environment.Exit(0);
                    }
                }

            }

        }
        public static bool Init()
        {
            // Each buffer is 20 bytes. The library leaves them zero-padded, which is why trailing
            // NUL characters are trimmed below.
            Byte[] bKeyNo = new Byte[20];
            Byte[] bCustomerNo = new Byte[20];
            Byte[] bAppName = new Byte[20];
            // This first call fills the buffers and its result is ignored. The repeated call below
            // decides whether a lock is present.
            GetEncryptLockInfo(bKeyNo, bCustomerNo, bAppName);
            string strKeyNo = GlobalBaseFun.AscArr2Str(bKeyNo);
            strKeyNo = strKeyNo.Trim("\0".ToCharArray());
            string strCustomerNo = GlobalBaseFun.AscArr2Str(bCustomerNo);
            strCustomerNo = strCustomerNo.Trim("\0".ToCharArray());
            string strAppName = GlobalBaseFun.AscArr2Str(bAppName);
            strAppName = strAppName.Trim("\0".ToCharArray());
            if (GetEncryptLockInfo(bKeyNo, bCustomerNo, bAppName) == false)
            {
                System.Windows.Forms.MessageBox.Show("No found encryption lock.After insert encryption lock,again operate,please!");
                System.Environment.Exit(0);
            }
            InitEncryptLock(strKeyNo, strCustomerNo, strAppName);
            StringBuilder strError = new StringBuilder(1024);
            // The loop ends either by break, when the library reports the software usable, or by
            // process exit, when it returns error text. A false result with empty text loops
            // again.
            while (strError.ToString() == "")
            {
                if (GetCurrentIfCanUse(strError) == false)
                {
                    if (strError.ToString() != "")
                    {
                        Thread th = new Thread(tuichu);
                        th.Start();
                        System.Windows.Forms.MessageBox.Show(strError.ToString(), "Notice");
                        System.Environment.Exit(0);
                    }
                }
                else
                {
                    break;
                }

            }
            // Overwrites bAppName in place. SetSoftwareTag accepts only a length of exactly 20,
            // which matches this buffer.
            GetAppName(bAppName);
            CCommServer.S().SetSoftwareTag(bAppName, 20);//加密软件成功后，加密狗生产厂家传出软件识别码
            // Checking continues on a separate thread so that Init can return true to its caller.
            Thread t = new Thread(DoWork);
            t.Start();
            return true;
        }
        public static void Close()
        {
            ExitEncryptLock();
        }
        /// <summary>
        /// Ends the process after a 3000 ms delay, independently of any message box shown on the
        /// calling thread.
        /// </summary>
        public static void tuichu()
        {
            Thread.Sleep(3000);
            System.Environment.Exit(0);
        }
    }
}
