// Stand-in for PowerPoint2Image.Interface (not in the tree): the members 057 calls.
using System;

namespace PowerPoint2Image.Interface
{
    public enum OfficeVersion { None, Office2003, Office2007, Office2010, Office2013, Office2016 }

    public interface IPowerPointVersion
    {
        OfficeVersion GetVersion();
    }

    public interface IPowerPoint2Image
    {
        event Action<int> ProgressChanged;
        event Action<Exception> ConvertFailed;
        event Action<string> ConvertSucceed;
        event Action<string> StateNotified;

        int TotalProgress { get; }

        void ExportToImage(string pptFile, string imageDir);
    }
}
