using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Runtime.InteropServices.ComTypes;


namespace MVDgl
{
    // Alternative Lösung für die Clipboard Operationen, wobei ggf. die Verwendung des HwndSource entfernt werden kann.
    // Ein Versuch eine Lösung im Allgemeinen zu bauen.


    //alternative problem solution for c.net from
    //http://stackoverflow.com/questions/14371083/copy-data-to-clipboard-in-delayrendering-mode-in-c-sharp
    //extended by Hilfslinien in den Code Kommentaren.

    //very first try according to 
    //http://social.msdn.microsoft.com/Forums/en-US/winforms/thread/cf838acc-4a05-4757-a4b8-337e33039a7a
    //and http://www.codeproject.com/Articles/4728/How-to-Render-A-Clipboard-Format-on-Demand-in-MFC
    //http://www.codeproject.com/KB/clipboard/notification_csharp.aspx



    internal static class NativeMethods
    {
        /// <summary>
        /// Retry limit for acquiring a clipboard handle. It is not referenced anywhere in this
        /// class.
        /// </summary>
        public const int Const_MaxHandleAttempts = 10;

        // comparable to ::GetDC(NULL)
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern IntPtr GetDC(IntPtr hwnd);

        // replaces ::OpenClipboard(NULL)
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern bool OpenClipboard(uint hwnd);

        // ::EmptyClipboard()
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern bool EmptyClipboard();


        // replaces :: SetClipboardData();
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern uint SetClipboardData(uint uFormat, uint hHandle);


        // ::CloseClipboard(;
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern bool CloseClipboard();

        // ensure that 32-Bit.
        public static bool isCompatible32BitClipboardHandle(uint hwnd)
        {
            // Accepts only values below int.MaxValue, so the handle still fits in a signed 32-bit
            // int. Example: 0x7FFFFFFE passes, while 0x80000000 and above fail.
            return hwnd < int.MaxValue;
        }

    }
}
