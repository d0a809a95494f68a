// Stands in for SHDocVw.WebBrowser of the COM type library "Microsoft Internet Controls" (the
// ActiveX instance behind a WinForms WebBrowser on Windows). Where no such COM object exists, a
// WebBrowser's ActiveXInstance is not one, so callers that cast it get null.
namespace SHDocVw
{
    public delegate void DWebBrowserEvents2_NavigateErrorEventHandler(object pDisp, ref object URL, ref object Frame, ref object StatusCode, ref bool Cancel);

    public delegate void DWebBrowserEvents2_NavigateComplete2EventHandler(object pDisp, ref object URL);

    public interface WebBrowser
    {
        event DWebBrowserEvents2_NavigateErrorEventHandler NavigateError;

        event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;
    }
}
