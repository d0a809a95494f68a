using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using MobileTeaching.Implements.Business;
using Newtonsoft.Json;

namespace MobileTeaching.ProductDisplay
{
    /// <summary>
    /// Shows a production (a cached picture of a student's work) in PictureView (060), which lies
    /// beside this program, follows this process and syncs strokes on the StrokeSync port. Its
    /// argument is Base64 of the JSON {MainProcessId, Port, ImgFile}.
    /// </summary>
    public static class ProductPlayer
    {
        public static string TempImagePath { get; } = Path.Combine(Path.GetTempPath(), "TeldaRia", "ProductDisplay");

        public static void ShowProductImage(string path, Action onShown)
        {
            var parameter = JsonConvert.SerializeObject(new
            {
                MainProcessId = Process.GetCurrentProcess().Id,
                Port = LinkReady.QrInformation?.StrokeSyncPort ?? 0,
                ImgFile = path
            });
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            Process.Start(new ProcessStartInfo(Path.Combine(dir, "PictureView.exe"), Convert.ToBase64String(Encoding.UTF8.GetBytes(parameter))) { WorkingDirectory = dir });
            onShown?.Invoke();
        }
    }
}
