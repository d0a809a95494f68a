/*
 * Exported as the "Tablet" menu entry, this class hands a screenshot of the primary screen to an
 * external whiteboard program. MenuClick hides the main menu toolbar, calls CopyScreen to save a
 * PNG to a temp path, and starts the whiteboard executable with that path and the user directory.
 * It then shows the toolbar again, records the process id under "Tablet", and tries to bring the
 * process window to the front.
 */
#pragma warning disable

using System;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using TeldaRia.Core.Common;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Diagnostics;
using System.Drawing.Imaging;
using TeldaRia.Core.Interface.View;
using System.Drawing.Drawing2D;
using TeldaRia.Core.Common.AOPAttributes;
using TeldaRia.Core.Interface.ViewModel;
using System.ComponentModel.Composition;

namespace TeldaRia.App.Menu.Tablet
{
    [Export(contractType: typeof(IMenuViewModel))]
    [ExportMetadata("Name", "Tablet")]
    public class WhiteBoard : IMenuViewModel
    {
        //截屏相关
        private int SM_CXSCREEN = 0;
        private int SM_CYSCREEN = 1;
        //保存截屏的路径
        private string picPath = Path.Combine(Path.GetTempPath() + "截屏_" + (DateTime.Now.ToString("ssf")) + ".png");

        [DllImport("user32", EntryPoint = "GetSystemMetrics")]
        public static extern int GetSystemMetrics(int nIndex);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        #region 显示窗口常量值

        public const int SW_HIDE = 0;
        public const int SW_SHOWNORMAL = 1;
        public const int SW_SHOWMINIMIZED = 2;
        public const int SW_SHOWMAXIMIZED = 3;
        public const int SW_SHOWNOACTIVATE = 4;
        public const int SW_SHOW = 5;
        public const int SW_MINIMIZE = 6;
        public const int SW_SHOWMINNOACTIVE = 7;
        public const int SW_SHOWNA = 8;
        public const int SW_RESTORE = 9;
        public const int SW_SHOWDEFAULT = 10;
        public const int SW_FORCEMINIMIZE = 11;
        public const int SW_MAX = 11;

        #endregion

        [TryCatch]
        public void MenuClick(MenuState state, params object[] parameters)
        {
            Process process = null;
            IVisiable vi = GlobalVariant.GetValue<IVisiable>("MainMenuToolVisiable");
            if (vi != null)
                vi.SetVisiable(caller: "电子白板", visiable: false);

            CopyScreen(); //获取一个屏幕截图
            // CopyScreen swallows its own errors, so this existence check is the only guard before
            // launching.
            if (File.Exists(picPath))
            {
                //检查是否已经存在白板程序
                var process_arr = Process.GetProcessesByName("TeldaRia.App.WhiteBoard").ToList();
                if (process_arr.Count > 0)
                {
                    // When instances already run, the oldest one is the process that gets
                    // registered and brought forward, while a further instance is started with
                    // only the image and user directory.
                    process = process_arr.OrderBy(p => p.StartTime).First();
                    Process.Start(Path.Combine(GlobalVariant.Root, "Plugins", "Menus", "WhiteBoard", "TeldaRia.App.WhiteBoard.exe"), $@"""{picPath}"" ""{GlobalVariant.UserDir}""");
                }
                else
                {
                    // A first launch also passes parameters[3] and the "skin" value, so callers
                    // must supply at least four parameters here.
                    process = Process.Start(Path.Combine(GlobalVariant.Root, "Plugins", "Menus", "WhiteBoard", "TeldaRia.App.WhiteBoard.exe"), $@"""{picPath}"" ""{GlobalVariant.UserDir}"" ""{parameters[3]}"" ""{GlobalVariant.GetValue<string>("skin")}""");
                }

                GlobalVariant.SetRunningProcess("Tablet", process.Id);
            }

            if (vi != null)
                vi.SetVisiable(caller: "电子白板", visiable: true);
            // The handle stays zero while the process has no main window yet, and then no window
            // is brought forward.
            if (process?.MainWindowHandle != null && process?.MainWindowHandle != IntPtr.Zero)
            {
                SetForegroundWindow(process.MainWindowHandle); //图片打开窗口才有
            }
        }

        /// <summary>
        /// 获取一个屏幕截图
        /// </summary>
        private void CopyScreen()
        {
            try
            {
                int nWidth = 0, nHeight = 0;
                // On failure the sizes stay 0, so Math.Max below falls back to the screen bounds.
                try
                {
                    nWidth = GetSystemMetrics(SM_CXSCREEN);
                    nHeight = GetSystemMetrics(SM_CYSCREEN);
                }
                catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
                {
                    // No user32 (Mono on Linux): the primary screen's bounds below give the size.
                }
                float currentDPIRateWidth = 0;
                float currentDPIRateHeight = 0;
                DpiGeter.GetDPIScale(ref currentDPIRateWidth, ref currentDPIRateHeight);
                //屏幕分辨率正确获取
                var pScreen = Screen.PrimaryScreen;
                
                // The larger of the two widths is scaled by the DPI factor: 1920 at a 1.25 scale
                // gives 2400 pixels.
                var width = (int)Math.Floor(Math.Max(pScreen.Bounds.Width, nWidth) * currentDPIRateWidth);
                var height = (int)Math.Floor(Math.Max(pScreen.Bounds.Height, nHeight) * currentDPIRateHeight);

                Bitmap bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                Graphics g = System.Drawing.Graphics.FromImage(bmp); //从BMP创建一个Graphics对象

                //高质量，高清
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = SmoothingMode.HighQuality;

                // Copying starts at the top-left of the primary screen, so only that screen is
                // captured.
                g.CopyFromScreen(Point.Empty, Point.Empty, new Size(width, height), CopyPixelOperation.SourceCopy);

                g.Dispose();

                bmp.Save(picPath, ImageFormat.Png);
                bmp.Dispose();
            }
            catch (Exception exp)
            {
            }
        }
    }
}
