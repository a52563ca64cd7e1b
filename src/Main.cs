/*
 * Opens a 520 by 520 window that shows an off-screen work bitmap, which the 100 ms timer callback
 * TimerProc2 updates. Main registers WndProc and runs the message loop. WndProc loads the "Gazou"
 * bitmap into memdc and prepares hdcWork on WM_CREATE, copies hdcWork to the window on WM_PAINT,
 * and frees everything on WM_DESTROY. The GDI handles live in static fields, so they are valid
 * only between WM_CREATE and WM_DESTROY.
 */
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module
{
    /// <summary>
    /// Holds the window DC that was fetched last; it is released at the end of WM_CREATE and
    /// WM_PAINT, so it is valid only inside those handlers.
    /// </summary>
    public static HDC__* hdc;
    public static HDC__* hdcWork;
    public static HDC__* memdc;
    public static int fa;
    public static HBITMAP__* hbmp;
    public static HBITMAP__* hbmpWork;
    // Windows keeps only the function pointers, so the delegates live in fields for the collector.
    public static WNDPROC wndProc = Module.WndProc;
    public static TIMERPROC timerProc = Module.TimerProc2;

    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint SetTimer(HWND__* p0, uint p1, uint p2, TIMERPROC p3);

    //==メイン==
    public static int Main()
    {
        tagWNDCLASSEXA wc;
        tagMSG msg;
        HWND__* hWnd;
        fixed (byte* name = "Program"u8)
        {
            wc.cbSize = (uint)sizeof(tagWNDCLASSEXA);
            wc.lpfnWndProc = (void*)Marshal.GetFunctionPointerForDelegate(Module.wndProc);
            wc.hIcon = Module.LoadIconA(null, (sbyte*)32512); // IDI_APPLICATION
            wc.hCursor = Module.LoadCursorA(null, (sbyte*)32512); // IDC_ARROW
            wc.hbrBackground = Module.GetStockObject(0); // WHITE_BRUSH
            wc.lpszClassName = (sbyte*)name;
            Module.RegisterClassExA(&wc);
            // WS_OVERLAPPEDWINDOW, CW_USEDEFAULT
            hWnd = Module.CreateWindowExA(0, (sbyte*)name, (sbyte*)name, 13565952U, -2147483648, -2147483648, 520, 520, null, null, null, null);
        }
        Module.ShowWindow(hWnd, 1); // SW_SHOWNORMAL
        Module.UpdateWindow(hWnd);
        // GetMessageA returns 0 once WM_DESTROY's PostQuitMessage has queued WM_QUIT, which ends
        // the loop.
        while (Module.GetMessageA(&msg, null, 0, 0) != 0)
        {
            Module.TranslateMessage(&msg);
            Module.DispatchMessageA(&msg);
        }
        // For WM_QUIT, wParam carries the code given to PostQuitMessage, here 0.
        return (int)msg.wParam;
    }

    //==ウィンドウプロシージャ==
    public static int WndProc(HWND__* hWnd, uint message, uint wParam, int lParam)
    {
        tagPAINTSTRUCT ps;
        switch (message)
        {
            case 1: // WM_CREATE
                Module.hdc = Module.GetDC(hWnd);
                fixed (byte* name = "Gazou"u8)
                {
                    Module.hbmp = Module.LoadBitmapA(null, (sbyte*)name);
                }
                Module.memdc = Module.CreateCompatibleDC(Module.hdc);
                Module.SelectObject(Module.memdc, Module.hbmp);
                Module.hbmpWork = Module.CreateCompatibleBitmap(Module.hdc, 520, 520);
                Module.hdcWork = Module.CreateCompatibleDC(Module.hdc);
                Module.SelectObject(Module.hdcWork, Module.hbmpWork);
                // The memory DCs stay usable after the window DC they were made from is released.
                Module.ReleaseDC(hWnd, Module.hdc);
                Module.SetTimer(hWnd, 1, 100, Module.timerProc);
                return 0;
            case 15: // WM_PAINT
                Module.hdc = Module.BeginPaint(hWnd, &ps);
                Module.BitBlt(Module.hdc, 0, 0, 520, 520, Module.hdcWork, 0, 0, 13369376U); // SRCCOPY
                Module.EndPaint(hWnd, &ps);
                return 0;
            case 2: // WM_DESTROY
                // The timer stops before the DCs it draws through are deleted, and each DC goes
                // before its selected bitmap, since GDI should not delete a bitmap still selected
                // into a DC.
                Module.KillTimer(hWnd, 1);
                Module.DeleteDC(Module.memdc);
                Module.DeleteDC(Module.hdcWork);
                Module.DeleteObject(Module.hbmp);
                Module.DeleteObject(Module.hbmpWork);
                Module.PostQuitMessage(0);
                return 0;
        }
        return Module.DefWindowProcA(hWnd, message, wParam, lParam);
    }
}
