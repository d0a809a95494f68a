// Stand-in for PowerPoint2Image.Impl (PowerPoint's slide export, which needs Office): a .pptx is
// read as the zip it is and each slide (ppt/slides/slideN.xml, in N order) is drawn as a 1280x720
// PNG of its text paragraphs, named like PowerPoint's export (幻灯片N.PNG). A .ppt (binary) file is
// refused through ConvertFailed. Office's version is reported as not 2003, so .pptx is offered.
using System;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using PowerPoint2Image.Interface;

namespace PowerPoint2Image.Impl
{
    [Export(typeof(IPowerPointVersion))]
    public class PowerPointVersion : IPowerPointVersion
    {
        public OfficeVersion GetVersion() { return OfficeVersion.Office2016; }
    }

    [Export(typeof(IPowerPoint2Image))]
    public class PowerPoint2Image : IPowerPoint2Image
    {
        private static readonly XNamespace A = "http://schemas.openxmlformats.org/drawingml/2006/main";

        public event Action<int> ProgressChanged;
        public event Action<Exception> ConvertFailed;
        public event Action<string> ConvertSucceed;
        public event Action<string> StateNotified;

        public int TotalProgress { get; private set; }

        public void ExportToImage(string pptFile, string imageDir)
        {
            try
            {
                StateNotified?.Invoke("打开:" + pptFile);
                using (var zip = ZipFile.OpenRead(pptFile))
                {
                    var slides = zip.Entries.Select(e => Regex.Match(e.FullName, @"^ppt/slides/slide(\d+)\.xml$"))
                        .Where(m => m.Success).OrderBy(m => int.Parse(m.Groups[1].Value)).ToList();
                    if (slides.Count == 0) throw new InvalidDataException("没有幻灯片:" + pptFile);
                    TotalProgress = slides.Count;
                    Directory.CreateDirectory(imageDir);
                    for (int i = 0; i < slides.Count; i++)
                    {
                        XDocument slide;
                        using (var s = zip.GetEntry(slides[i].Value).Open()) slide = XDocument.Load(s);
                        var lines = slide.Descendants(A + "p").Select(p => string.Concat(p.Descendants(A + "t").Select(t => t.Value)));
                        Draw(lines.ToArray(), Path.Combine(imageDir, "幻灯片" + (i + 1) + ".PNG"));
                        ProgressChanged?.Invoke(i + 1);
                    }
                }
                StateNotified?.Invoke("完成:" + imageDir);
                ConvertSucceed?.Invoke(imageDir);
            }
            catch (Exception e)
            {
                ConvertFailed?.Invoke(e);
            }
        }

        private static void Draw(string[] lines, string file)
        {
            using (var bmp = new Bitmap(1280, 720))
            using (var g = Graphics.FromImage(bmp))
            using (var font = new Font(FontFamily.GenericSansSerif, 28))
            {
                g.Clear(Color.White);
                float y = 60;
                foreach (var line in lines)
                {
                    g.DrawString(line, font, Brushes.Black, new RectangleF(60, y, 1160, 720 - y));
                    y += g.MeasureString(line == "" ? " " : line, font, 1160).Height + 12;
                }
                bmp.Save(file, ImageFormat.Png);
            }
        }
    }
}
