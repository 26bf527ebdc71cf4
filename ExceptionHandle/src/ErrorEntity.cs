/*
 * Holds one queued error report: a handled flag, an error category, the message text and an
 * optional extra object, each kept in a private field and exposed through a read-write property
 * with no checks.
 */
using System;

namespace ExceptionHandle
{
    internal class ErrorEntity
    {
       /// <summary>
       /// Starts false, so a report is unhandled unless a handled value is passed; the
       /// parameterless constructor also leaves the type at 0, which matches no named EnumErrorType
       /// member, and the message and tag null.
       /// </summary>
       private bool _handled=false;
       private EnumErrorType _type;
       private string _msg;
       private object _tag;

        public ErrorEntity()
        { }

        public ErrorEntity(bool handled, EnumErrorType type, string msg)
        {
            this._handled = handled;
            this._msg = msg;
            this._type = type;
        }
        public ErrorEntity(bool handled, EnumErrorType type, string msg,object tag)
        {
            this._handled = handled;
            this._type = type;
            this._msg = msg;
            this._tag = tag;
        }

        /// <summary>
        /// 是否已处理
        /// </summary>
        public bool Handled
        {
            set { _handled = value; }
            get { return _handled; }
        }
        /// <summary>
        /// 错误类型
        /// </summary>
        public EnumErrorType Type
        {
            set { _type = value; }
            get { return _type; }
        }
        
        /// <summary>
        /// 错误内容
        /// </summary>
        public string Msg
        {
            set { _msg = value; }
            get { return _msg; }
        }
        /// <summary>
        /// 附带数据
        /// </summary>
        public object Tag
        {
            set { _tag = value; }
            get { return _tag; }
        }
    }
}
