/*
 * Parses the start arguments into the shared StartParaModel, then either runs the viewer form that
 * the tracker's factory builds or, when this is not the first instance, sends the image file to
 * the running one and exits. Any exception on the way is logged and not shown.
 */
using System;
using System.Windows.Forms;
using PictureView.Model;
using SingleInstancing;

namespace PictureView
{
    /// <summary>
    /// Started by 036's ProductPlayer with Base64 of {MainProcessId, Port, ImgFile}; a later start
    /// hands its picture to the running viewer.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                // Parsing comes first because the factory lambda reads ImgFile from the model when
                // it builds the form.
                StartParaModel.Instance.Parse(args);
                using (var tracker = new SingleInstanceTracker("PictureView", () => new Form1(StartParaModel.Instance.ImgFile)))
                {
                    if (tracker.IsFirstInstance)
                    {
                        Application.Run((Form)tracker.Enforcer);
                    }
                    else
                    {
                        tracker.SendMessageToFirstInstance(StartParaModel.Instance.ImgFile);
                    }
                }
            }
            catch (Exception e)
            {
                TeldaRia.Log.Log.Logger.Error("PictureView启动时异常.", e);
            }
        }
    }
}
