/*
 * Hosts an image viewer: a path is turned into a sorted list of image files and handed to an
 * ImageBox, while this form stays invisible and only ties lifetimes together. The form closes when
 * the ImageBox closes, when the registered main process exits, or when an IPC close command
 * arrives. Messages from later launches load a new path into the same viewer. ComposeParts must
 * run before StartIpcListen, because the IPC server is an import that is unset until composition.
 */
using Communication.Interface.Ipc;
using log4net;
using Newtonsoft.Json;
using PictureView.Model;
using SingleInstancing;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TeldaRia.Log;

namespace PictureView {
    public class Form1 : Form, ISingleInstanceEnforcer {
        /// <summary>
        /// Runs the private constructor first, which sets up the window and main-process tracking,
        /// then loads the given path.
        /// </summary>
        public Form1(string file) : this() {
            InitImgBox(file);
        }
        private void MainProcessBinder_MainProcessExited(int obj) {
            // Close is passed through Invoke so it runs on the form's UI thread rather than the
            // thread raising the exit event.
            this.Invoke(new Action(this.Close));
        }
        /// <summary>
        /// For a file, every image in its folder is loaded with that file shown first; for example
        /// "C:\pics\b.png" loads all images in C:\pics starting at b.png.
        /// </summary>
        private void InitImgBox(string file) {
            if (File.Exists(file)) {
                imgbox.InitFiles(GetDirFiles(Path.GetDirectoryName(file)), file);
            } else if (Directory.Exists(file)) {
                // A directory loads its images with no start file given.
                imgbox.InitFiles(GetDirFiles(file), null);
            } else {
                // Neither a file nor a directory: the message is shown and the application exits.
                MessageBox.Show("不是有效的路径!");
                this.Close();
                Application.Exit();
            }
        }
        /// <summary>
        /// 图片操作控件
        /// </summary>
        ImageBox imgbox = new ImageBox();

        Form1() {
            this.StartPosition = FormStartPosition.Manual;
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            InitializeComponent();
            // TopMost is only held until Form1_Load sets it back to false.
            this.TopMost = true;
            //窗口最大范围
            this.MaximumSize = Screen.PrimaryScreen.WorkingArea.Size;
            //窗口已适应电脑分辨率
            this.WindowState = FormWindowState.Maximized;
            //監聽主程序關閉事件,關閉當前東東
            ProcessBind.MainProcessBinder.MainProcessExited +=
                MainProcessBinder_MainProcessExited;
            //註冊主程序關閉事件
            ProcessBind.MainProcessBinder
                        .RegisterMainProcessExitEvent(StartParaModel.Instance.MainProcessId);

        }

        /// <summary>
        /// The message from another launch is taken as a path and loaded by the same rules as
        /// startup.
        /// </summary>
        void ISingleInstanceEnforcer.OnMessageReceived(MessageEventArgs e) {
            this.Invoke(new Action(() => {
                Log.Logger.Debug($"OnMessageReceived:{this.GetHashCode()}");
                InitImgBox(e.Message.ToString());
            }));
        }
        void ISingleInstanceEnforcer.OnNewInstanceCreated(EventArgs e) {
            this.Invoke(new Action(() => {
                // Setting Topmost true then false raises the viewer to the front without leaving
                // it pinned above other windows.
                imgbox.Topmost = true;
                imgbox.Topmost = false;
            }));
        }
        /// <summary>
        /// Filled by ComposeParts; it stays null before that.
        /// </summary>
        [Import(typeof(IIpcServer))]
        private Lazy<IIpcServer> _ipcServer = null;

        private void Form1_Load(object sender, EventArgs e) {
            this.ComposeParts();
            this.StartIpcListen();
            // Zero opacity hides this host form, so the ImageBox is the only visible window.
            this.Opacity = 0d;
            this.Location = new Point(0, 0);
            this.TopMost = false;//此时批注控件显示时自动去除Topmost属性
            // Closing the viewer closes this form, which in turn closes the IPC server in
            // Form1_FormClosing.
            imgbox.Closed += Imgbox_Closed;
            this.imgbox.Show();
        }

        private void Imgbox_Closed(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Only the folder's top level is searched; extensions are compared in lower case, so
        /// "A.JPG" is kept and "notes.txt" dropped.
        /// </summary>
        private string[] GetDirFiles(string file) {
            string[] exts = new string[] { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tiff" };

            return Directory.GetFiles(file)
                .Where(f => exts.Contains(Path.GetExtension(f).ToLower()))
                .OrderBy(f => Path.GetFileName(f)).ToArray();
        }

        protected override void WndProc(ref Message m) {
            // On a system-command message, SC_MOVE and the other listed codes are replaced with
            // zero before default handling.
            if (m.Msg == 0x0112) {
                switch ((int)m.WParam) {
                    case 0xF010: //SC_MOVE  
                    case 0xF012:
                    case 0xF063:
                    case 0xF093:
                    case 0xF122:
                        m.WParam = IntPtr.Zero;
                        break;
                    default: break;
                }
            }
            base.WndProc(ref m);
        }

        private void StartIpcListen() {
            _ipcServer.Value.Listen(
                "MobileTeaching_ProductionDisplay",
                "RemoteControl",
                "MobileTeaching_ProductionDisplayPort");
            // Each command check runs on its own, so one message could trigger more than one
            // action.
            _ipcServer.Value.DataReceived += (string message) => {
                if (ProductionDisplayClientLoader.Instance.ProductionDisplayClient.IsCloseCommand(message)) {
                    this.Invoke(new Action(() => {
                        imgbox.CloseCanvas();
                        Close();
                    }));
                }
                if (ProductionDisplayClientLoader.Instance.ProductionDisplayClient.IsPagingCommand(message)) {
                    var model = new { pk = "" };
                    // Only the pk field is read from the JSON and passed to Navigate2Image.
                    var data = Newtonsoft.Json.JsonConvert.DeserializeAnonymousType(message, model);
                    this.Invoke(new Action(() => { imgbox.Navigate2Image(data.pk); }));
                }
                if (ProductionDisplayClientLoader.Instance.ProductionDisplayClient.IsRotationCommand(message)) {
                    this.Invoke(new Action(() => {
                        imgbox.Rotation();
                    }));
                }
            };
        }

        private void ComposeParts() {
            // Parts are discovered from assemblies in the executable's own folder.
            var catalog = new DirectoryCatalog(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            var container = new CompositionContainer(catalog);
            AttributedModelServices.ComposeParts(container, this);
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e) {
            try {
                // Null checks cover closing before composition; failures are logged so closing
                // still proceeds.
                _ipcServer?.Value?.Close();
            } catch (Exception ex) {
                Log.Logger.Error("执行IIpcServer.Close方法时异常:", ex);
            }
        }

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new System.Drawing.Size(431, 402);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "Form1";
            this.ShowInTaskbar = false;
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
