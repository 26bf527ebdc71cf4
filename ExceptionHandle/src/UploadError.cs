/*
 * Buffers error reports in an in-memory queue and sends them one at a time to a SOAP web service
 * from one background worker thread. UploadToService wraps the text in an ErrorEntity, drops the
 * oldest entry once 200 are queued, and starts the worker on first use. The worker sleeps while
 * the queue is empty, probes the endpoint address from the application's config file before each
 * upload, and puts a report back at the tail when the service returns false or the call throws.
 * Probe and upload failures go to WriteToFile.WriteExceptionToFileOnly, which logs without queuing
 * anything new.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using System.Xml;
using System.IO;
using System.Net;


namespace ExceptionHandle
{
    internal class UploadError
    {
      /// <summary>
      /// Shared by callers of UploadToService and the worker thread; Queue.Synchronized locks each
      /// single Count, Enqueue and Dequeue call.
      /// </summary>
      private static Queue errorQueue =Queue.Synchronized(new Queue());
      /// <summary>
      /// Stays null until the first report arrives; the worker it holds loops forever.
      /// </summary>
      private static Thread uploadThread = null;

      /// <summary>
      /// With 200 entries queued, adding one more first removes the oldest, so this method keeps
      /// the count at 200.
      /// </summary>
      private static int queueDefaultLength = 200;//默认队列大小

      /// <summary>
      /// 上传错误异常信息
      /// </summary>
      /// <param name="type">错误类别</param>
      /// <param name="txt">错误内容</param>
       public static void UploadToService(EnumErrorType type,string txt)
       {
           ErrorEntity entity=new ErrorEntity(false,type,txt);

           if (errorQueue.Count >= queueDefaultLength)
           {
               errorQueue.Dequeue();//删除一条
           }
           errorQueue.Enqueue(entity);

           if(uploadThread==null)
           {
              uploadThread=new Thread( UploadException);
              // A background thread lets the process exit while this endless loop is still
              // sleeping or probing.
              uploadThread.IsBackground = true;
              uploadThread.Start();
           }

       }
       /// <summary>
       /// 从错误信息队列中取出一条信息上传到服务器
       /// </summary>
       private static void UploadException()
       {
           // An unreachable service is probed 10 times with a 60 s sleep after each failure, then
           // the loop pauses 300 s more, so one failed cycle lasts about 15 minutes before probing
           // starts again.
           int retryCount=10;
           while (true)
           {
               if(errorQueue.Count==0)
               {
                   // An empty queue is checked once a minute, so a new report can wait up to 60 s
                   // before the worker sees it.
                   Thread.Sleep(60000);
               }
               else
               {
                   bool connected = false;
                   for (int i = 0; i < retryCount; i++)
                   {
                       if (JudgeWebServiceURL())
                       {
                           connected = true;
                           break;
                       }
                       Thread.Sleep(60000);
                   }

                   if (!connected)
                   {
                       WriteToFile.WriteExceptionToFileOnly(EnumErrorType.NetError, "---->> Can't connect to Web Service !");
                       Thread.Sleep(300000);//网络异常就过一段时间再输入
                   }
                   else
                   {

                       bool result = false;
                       // Only one report is taken per pass; the loop returns to the top and probes
                       // the endpoint again before the next upload.
                       ErrorEntity e = (ErrorEntity)errorQueue.Dequeue();

                       try
                       {
                           // The parameterless client takes its binding and address from the
                           // endpoint configuration in the application config file.
                           WebService.UploadErrorServiceSoapClient client = new WebService.UploadErrorServiceSoapClient();
                           // The category is sent as its integer value, e.g. DatabaseError as 3.
                           result = client.UploadError(e.Msg, (int)e.Type);
                           client.Close();
                           if (!result)
                           {
                               e.Handled = false;
                               // A rejected report goes behind any newer reports, so it is retried
                               // after them.
                               errorQueue.Enqueue(e);
                           }
                       }
                       catch(Exception ex)
                       {
                           WriteToFile.WriteExceptionToFileOnly(EnumErrorType.NetError, "----->> Update error ! " + Environment.NewLine + ex.ToString());
                           errorQueue.Enqueue(e);
                       }
                   }
               }//queue count
           }//while
       }

       /// <summary>
       /// 判断是否允许将错误信息上传到服务器
       /// </summary>
       /// <returns></returns>
       private static bool IsAutoUploadError()
       {
           // Returns the text of the first appSetting child of the first config element whose name
           // attribute is AutoUploadError, parsed by Convert.ToBoolean; a missing file, config
           // element or matching child gives false, and text other than true or false makes it
           // throw FormatException.
           bool flag = false;

           string config = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "config.xml");
           XmlDocument doc = new XmlDocument();
           // With no resolver, Load does not fetch external resources such as DTDs referenced by
           // the file.
           doc.XmlResolver = null;
           if (!File.Exists(config))
           {
               return false;
           }

           doc.Load(config);

           //判断开关是否打开
           XmlNode node = doc.SelectSingleNode("//config");

           if (node != null)
           {
               foreach (XmlNode child in node.ChildNodes)
               {
                   if (child.Name == "appSetting" && child.Attributes["name"].Value == "AutoUploadError")
                   {
                       flag = Convert.ToBoolean(child.InnerText);
                       break;
                   }
               }
           }


           return flag;
       }

       /// <summary>
       /// 判断Web服务是否能连上
       /// </summary>
       /// <returns></returns>
       public static bool JudgeWebServiceURL()
       {
           string url = "";

           // The endpoint is read from the first endpoint element under client in the running
           // program's config; a missing file or address means unreachable.
           string config = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
           XmlDocument doc = new XmlDocument();
           doc.XmlResolver = null;
           if (!File.Exists(config))
           {
               return false;
           }

           doc.Load(config);

           //读取服务地址
           XmlNode node = doc.SelectSingleNode("//client");
           if (node != null)
           {
               foreach (XmlNode child in node.ChildNodes)
               {
                   // Matched case-insensitively, so Endpoint and endpoint both qualify; only the
                   // first one under the first client element is used.
                   if (child.Name.ToLower() == "endpoint")
                   {
                       url = child.Attributes["address"].Value;
                       break;
                   }
               }
           }

           if (url == "")
           {
               return false;
           }

           WebRequest webRequest = WebRequest.Create(url);
           // Any response within 3 s counts as reachable; an HTTP error status makes GetResponse
           // throw WebException, so a service answering a GET with 500 counts as unreachable.
           webRequest.Timeout = 3000;      //设置超时三秒连接不上，自动退出
           bool isConnect = true;
           try
           {
               using (WebResponse webResponse = webRequest.GetResponse())
               {
               }
           }
           catch(Exception)
           {
               isConnect = false;
           }
           return isConnect;
       }
    }
}
