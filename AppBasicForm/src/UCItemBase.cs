/*
 * Gives item controls a common base that relays mouse clicks, double clicks and a shared context
 * menu to outside handlers. Bind methods hook the item's private handlers onto a control and its
 * direct children. Those handlers raise the public delegate fields with a MouseClickEventArgs
 * naming the item itself, not the clicked child, plus its object ID, type and index. _mouseClick
 * lets a subscriber forward a click and give the clicked item a single border.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AppBasicForm
{
    /// <summary>
    /// Carries the item that raised a click as Tag, the item's object ID, object type and index in
    /// its container, and the raw WinForms mouse arguments.
    /// </summary>
    public class MouseClickEventArgs : EventArgs//鼠标事件
    {
        private int _id;
        private int _Index;	// UserControl 中索引
		private Common.ObjDevDefine _objType;
        private object _Tag;
        private MouseEventArgs _mouseEventArgs;

        public MouseClickEventArgs(object sender,int objID, Common.ObjDevDefine objType, int nUCIndex, MouseEventArgs mouseEventArgs)
        {
            _id = objID;
            _Index = nUCIndex;
            _objType = objType;
            _Tag = sender;
            this.MouseEventArgs = mouseEventArgs;
        }
        
        public int objID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public int ucIndex
        {
            get
            {
                return _Index;
            }
            set
            {
                _Index = value;
            }
        }
		public Common.ObjDevDefine objType
        {
            get
            {
                return _objType;
            }
            set
            {
                _objType = value;
            }
        }

        public object Tag
        {
            get
            {
                return _Tag;
            }
            set
            {
                _Tag = value;
            }
        }
        public MouseEventArgs MouseEventArgs
        {
            get
            {
                return _mouseEventArgs;
            }
            set
            {
                _mouseEventArgs = value;
            }
        }
    }

    public class UCItemBase : UserControl
    {

        /// <summary>
        /// Starts as a boxed -1 rather than null, so an unset item is not null.
        /// </summary>
        private object _object = -1; //界面显示的设备

        /// <summary>
        /// Index and ID start at -1 until the owner assigns them; the object type keeps its enum
        /// default.
        /// </summary>
        private int _nUCIndex = -1;

        private int _nObjectID = -1;

        private System.ComponentModel.IContainer components = null;

        Common.ObjDevDefine _nObjectType;

        #region
        /// <summary>
        /// These are public delegate fields, not events, so any holder of the item can invoke them,
        /// and assigning with = replaces earlier subscribers.
        /// </summary>
        [Browsable(true)]
        [Category("事件")]
        [Description("鼠标单击事件")]
        public MouseClickEvent MouseClickEventHandler;

        public MouseDBClickEvent ItemDBClickEvent;

        [Description("鼠标点击右键菜单项")]
        [Category("事件")]
        [Browsable(true)]
        public MouseClickEvent MouseClickContentMenuItem;
        #endregion

        public delegate void MouseClickEvent(object sender, MouseClickEventArgs e);
        public delegate void MouseDBClickEvent(object sender, MouseClickEventArgs e);
        public delegate void MouseEnter(object sender, MouseClickEventArgs e);
        public delegate void MouseLeave(object sender, MouseClickEventArgs e);

        #region
        public object ObjectItem
        {
            get { return _object; }
            set { _object = value; }
        }



        public int nUCIndex
        {
            get { return _nUCIndex; }
            set { _nUCIndex = value; }
        }
        public int nObjectID
        {
            get { return _nObjectID; }
            set { _nObjectID = value; }
        }
        public Common.ObjDevDefine ObjectType
        {
            get { return _nObjectType; }
            set { _nObjectType = value; }
        }
        #endregion
        #region
        public UCItemBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hooks the control and only its direct children, so clicks on deeper descendants are not
        /// relayed. Each call adds another handler, so binding the same control twice raises the
        /// click twice.
        /// </summary>
        public void BindLeftClickEvent(Control ctrl)
        {
            ctrl.MouseClick += new MouseEventHandler(mouseClickEvent);
            foreach (Control o in ctrl.Controls)
            {
                o.MouseClick += new MouseEventHandler(mouseClickEvent);
            }
        }

        public void BindDBClickEvent(Control ctrl)
        {
            ctrl.MouseDoubleClick += new MouseEventHandler(mouseDBClickEvent);
            foreach (Control o in ctrl.Controls)
            {
                o.MouseDoubleClick += new MouseEventHandler(mouseDBClickEvent);
            }
        }

        /// <summary>
        /// Sets the menu on the direct children and on the item itself, so right-clicking a child
        /// opens the same menu.
        /// </summary>
        public void BindMenuStrip(ContextMenuStrip cms)
        {
            foreach (Control o in this.Controls)
            {
                o.ContextMenuStrip = cms;
            }
            this.ContextMenuStrip = cms;
        }


        /// <summary>
        /// Whichever child was clicked, sender and Tag in the new arguments are this item, not the
        /// inner control.
        /// </summary>
        protected void mouseClickEvent(object sender, MouseEventArgs e)
        {
            if (MouseClickEventHandler != null)
            {
                MouseClickEventHandler(this, new MouseClickEventArgs(this, this.nObjectID, this.ObjectType, this.nUCIndex, e));
                //调item自己的单击事件
            }
        }

        protected void mouseDBClickEvent(object sender, MouseEventArgs e)
        {
            if (ItemDBClickEvent != null)
            {
                ItemDBClickEvent(this, new MouseClickEventArgs(this, this.nObjectID, this.ObjectType, this.nUCIndex, e));
                //调item自己的双击事件
            }
        }

        /// <summary>
        /// Forwards the click to this item's subscriber, then gives the control in e.Tag a
        /// single-line border. A null Tag skips the border, and a Tag that is not a UserControl
        /// makes the cast throw. The border is never removed here.
        /// </summary>
        public virtual void _mouseClick(object sender, MouseClickEventArgs e)
        {

            if (MouseClickEventHandler != null)
            {
                MouseClickEventHandler(sender, e);
            }
            UserControl uc = (UserControl)e.Tag;
            if (uc != null)
            {
                uc.BorderStyle = BorderStyle.FixedSingle;
            }
          }
#endregion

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
            this.SuspendLayout();
            // 
            // UCItemBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "UCItemBase";
            this.Size = new System.Drawing.Size(129, 139);
            this.ResumeLayout(false);
        }
    }
}
