/*
 * Defines the error categories and routes error text to four log4net loggers, optionally also
 * queuing it for upload through UploadError. The static constructor loads the log4net settings
 * from the application config file once, before any static method here runs.
 * WriteExceptionToFileAndUpload logs and then hands the same text to UploadError.UploadToService;
 * WriteExceptionToFileOnly only logs, and the upload worker uses it for its own failures.
 * WriteToTxt appends a line to any given file, while SaveExceptionSqlParameterToFile appends
 * timestamped SQL and exception records to DataAccessException.log in the working directory
 * through the static log stream that Init and Clear also manage.
 */
using System;
using System.Data;
using System.Text;
using System.IO;
using log4net;


namespace ExceptionHandle
{
    /// <summary>
    ///  捕捉到的错误以枚举类型分类
    /// </summary>
    public enum EnumErrorType
    {
        /// <summary>
        /// 未知的错误
        /// </summary>
        Unknow = 1,
        /// <summary>
        /// 应用类型错误
        /// </summary>
        AppError = 2,
        /// <summary>
        /// 数据库错误
        /// </summary>
        DatabaseError = 3,
        /// <summary>
        /// 通信类型错误
        /// </summary>
        NetError =4,
        /// <summary>
        /// 数据库参数为空错误
        /// </summary>
        SqlDataBaseParameterIsNull = 5
    }

    public class WriteToFile
    {
        /// <summary>
        /// Each logger name picks the appenders defined for it in the configuration that the static
        /// constructor loads.
        /// </summary>
        static ILog appLog = LogManager.GetLogger("appErr");
        static ILog dbLog = LogManager.GetLogger("dbErr");
        static ILog netLog = LogManager.GetLogger("netErr");
        static ILog otherLog = LogManager.GetLogger("otherErr");

        static WriteToFile()
        {
            //加载程序配置文件中的log4net配置
            log4net.Config.XmlConfigurator.Configure();
        }

        /// <summary>
        /// 把错误写到文件并上传服务器
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="txt">内容</param>
        public static void WriteExceptionToFileAndUpload(EnumErrorType type, string txt)
        {
            //写入日志文件
            switch (type)
            {
                // Unknow and NetError are logged at Info level, AppError and DatabaseError at
                // Error level; SqlDataBaseParameterIsNull and any undefined value fall to default
                // and go to otherLog with the same prefix as Unknow.
                case EnumErrorType.Unknow:
                    otherLog.Info("---->> 未知错误：" + Environment.NewLine + txt);
                    break;
                case EnumErrorType.AppError:
                    appLog.Error(txt);
                    break;
                case EnumErrorType.DatabaseError:
                    dbLog.Error(txt);
                    break;
                case EnumErrorType.NetError:
                    netLog.Info(txt);
                    break;
                default:
                    otherLog.Info("---->> 未知错误：" + Environment.NewLine + txt);
                    break;
            }
            //上传服务器
            UploadError.UploadToService(type, txt);
        }
        /// <summary>
        /// 仅写入到文件
        /// </summary>
        /// <param name="type"></param>
        /// <param name="txt"></param>
        public static void WriteExceptionToFileOnly(EnumErrorType type, string txt)
        {
            // Same routing as WriteExceptionToFileAndUpload except that the default branch uses a
            // different prefix from Unknow and nothing is queued, so the upload worker can call
            // this without feeding its own failures back into the queue.
            switch (type)
            {
                case EnumErrorType.Unknow:
                    otherLog.Info("---->> 未知错误：" + Environment.NewLine + txt);
                    break;
                case EnumErrorType.AppError:
                    appLog.Error(txt);
                    break;
                case EnumErrorType.DatabaseError:
                    dbLog.Error(txt);
                    break;
                case EnumErrorType.NetError:
                    netLog.Info(txt);
                    break;
                default:
                    otherLog.Info("---->> 其他错误：" + Environment.NewLine + txt);
                    break;
            }
        }
        /// <summary>
        /// Errors are swallowed, so a failed write is silent. A bare file name gives an empty
        /// directory name: the file is written in the working directory.
        /// </summary>
        public void WriteToTxt(string txt, string fileName)
        {
            try
            {
                string pathName = Path.GetDirectoryName(fileName);
                // A bare file name gives an empty directory name, which skips creation and writes
                // in the working directory.
                if (pathName.Length > 0 && !Directory.Exists(pathName))
                {
                    Directory.CreateDirectory(pathName);
                }
                if (!File.Exists(fileName))
                {
                    //Create file 
                    StreamWriter sw = File.CreateText(fileName);
                    // WriteLine adds the line terminator, so each call appends exactly one line.
                    sw.WriteLine(txt);
                    sw.Close();
                }
                else
                {//Add string to file
                    StreamWriter sw = File.AppendText(fileName);
                    sw.WriteLine(txt);
                    sw.Close();
                }

            }
            catch { }
        }

        /// <summary>
        /// Reassigned on every call to SaveExceptionSqlParameterToFile, by Init, and set to null by
        /// Clear and by the failure path.
        /// </summary>
        private static Stream log;
        public static void SaveExceptionSqlParameterToFile(Exception ex, string strSQL)
        {
            try 
            { 
                // OpenOrCreate plus a seek to the end appends to an existing file; FileShare.Read
                // lets other processes read the file but not write it while open.
                log = new FileStream("DataAccessException.log", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                log.Seek(0, SeekOrigin.End);
                // The SQL text is encoded as GB2312 before the locked block, so the catch below
                // can still write it if the full record fails.
                byte[] bSQL = Encoding.GetEncoding("gb2312").GetBytes(strSQL + "\r\n");

                lock (log)
                {
                    try
                    {
                        // Once the file reaches 50,000,000 bytes, Clear empties and closes it and
                        // Init reopens it, so a 50,000,120-byte log is truncated and this record
                        // starts a fresh file.
                        if (log.Length >= 50000000)
                        {
                            Clear();
                            Init();
                        }
                        // Each record is a Time line in current-culture format, a Command: line,
                        // the SQL, an Error detail list: line, the exception text and a blank
                        // line, all CRLF-terminated.
                        byte[] byteArray = Encoding.GetEncoding("gb2312").GetBytes("Time:" + DateTime.Now.ToString() + "\r\n");
                        log.Write(byteArray, 0, byteArray.Length);
                        byteArray = Encoding.GetEncoding("gb2312").GetBytes("Command:\r\n");
                        log.Write(byteArray, 0, byteArray.Length);
                        log.Write(bSQL, 0, bSQL.Length);
                        byteArray = Encoding.GetEncoding("gb2312").GetBytes("Error detail list:\r\n");
                        log.Write(byteArray, 0, byteArray.Length);
                        byteArray = Encoding.GetEncoding("gb2312").GetBytes(ex.ToString() + "\r\n");
                        log.Write(byteArray, 0, byteArray.Length);
                        byteArray = Encoding.GetEncoding("gb2312").GetBytes("\r\n");
                        log.Write(byteArray, 0, byteArray.Length);
                        log.Flush();
                        // Closed after each record, so every call reopens the file.
                        log.Close();
                    }
                    catch (Exception ex1)
                    {
                        // On a write failure the file is reopened and only the SQL text is
                        // appended; if Init cannot open it, log stays null, Write throws, and the
                        // outer catch swallows that.
                        log.Close(); log = null;
                        Init();
                        log.Write(bSQL, 0, bSQL.Length);
                        log.Flush();

                        // Debug.WriteLine produces output only in builds with DEBUG defined.
                        System.Diagnostics.Debug.WriteLine(ex1.TargetSite + " : " + ex1.Message);
                    }
                }
            }
            catch (Exception) 
            {
            }
        }

        /// <summary>
        /// Opens the log positioned at its end; on failure it only traces the message and leaves
        /// log as it was, which is null after Clear.
        /// </summary>
        private static void Init()
        {
            try
            {
                log = new FileStream("DataAccessException.log", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                log.Seek(0, SeekOrigin.End);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Needs log open and writable; SetLength(0) empties the file before closing, and log stays
        /// null until Init runs.
        /// </summary>
        private static void Clear()
        {
            log.SetLength(0);
            log.Close();
            log = null;
        }

    }
}
