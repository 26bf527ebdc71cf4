/*
 * Base device with virtual no-op I/O hooks: IfOpen reports false, reads and writes report zero
 * bytes, and open, close, timer and device-type calls do nothing until a subclass overrides them.
 */
namespace JFBottomDLL
{
    public class CDeviceBase
    {
        public virtual bool IfOpen()
        {
            return false;
        }
        public virtual int WriteIODev(byte []buf,int len)
        {
            
            return 0;
        }

        public virtual int ReadIODev(byte[] buf, int maxlen)
        {
            return 0;
        }

        public virtual void CloseIODev()
        {
            
        }

        public virtual void OpenIODev()
        {
            
        }

        public virtual void OnTimer()
        {
            
        }


        public virtual void SetDevice(byte type)
        {

        }
    }
}
