/*
 * Declares the native Win32 and C runtime functions the Module class calls, and adds three pieces
 * of game logic built on shared static state. TimerProc2 is a timer callback: each tick it copies
 * a 520 by 520 area from memdc onto hdcWork, overlays one of two 128 by 32 frames taken from below
 * that area in memdc, advances the frame counter fa and invalidates the window. HitHantei tests
 * two rectangles for overlap, and Hanekaeri mirrors a travel angle against a surface tilt, both in
 * plain integer degrees or pixels.
 */
using System.Runtime.InteropServices;
using System.Security;

internal unsafe partial class Module
{

    /// <summary>
    /// The ANSI (A-suffixed) variants are used where a choice exists, so text goes in as sbyte
    /// pointers to null-terminated single-byte strings. SuppressUnmanagedCodeSecurity skips the
    /// per-call security stack walk.
    /// </summary>
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int DeleteDC(HDC__* p0);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int DeleteObject(void* p0);
    [DllImport("Winmm.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint mciSendStringA(sbyte* p0, sbyte* p1, uint p2, HWND__* p3);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int DispatchMessageA(tagMSG* p0);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int TranslateMessage(tagMSG* p0);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int GetMessageA(tagMSG* p0, HWND__* p1, uint p2, uint p3);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int UpdateWindow(HWND__* p0);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int ShowWindow(HWND__* p0, int p1);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern HWND__* CreateWindowExA(uint p0, sbyte* p1, sbyte* p2, uint p3, int p4, int p5, int p6, int p7, HWND__* p8, HMENU__* p9, HINSTANCE__* p10, void* p11);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern ushort RegisterClassExA([In] tagWNDCLASSEXA* p0);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern void* GetStockObject(int p0);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern HICON__* LoadCursorA(HINSTANCE__* p0, sbyte* p1);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern HICON__* LoadIconA(HINSTANCE__* p0, sbyte* p1);
    /// <summary>
    /// The math and rand functions come from ucrtbased.dll with the Cdecl convention, which is how
    /// the C runtime exports them.
    /// </summary>
    [DllImport("ucrtbased.dll", CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    public static extern double atan2(double p0, double p1);
    [DllImport("ucrtbased.dll", CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    public static extern double sqrt(double p0);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int MessageBoxA(HWND__* p0, sbyte* p1, sbyte* p2, uint p3);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int PatBlt(HDC__* p0, int p1, int p2, int p3, int p4, uint p5);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int DefWindowProcA(HWND__* p0, uint p1, uint p2, int p3);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern void PostQuitMessage(int p0);
    [DllImport("ucrtbased.dll", CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int rand();
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int KillTimer(HWND__* p0, uint p1);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern short GetKeyState(int p0);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int EndPaint(HWND__* p0, [In] tagPAINTSTRUCT* p1);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern HDC__* BeginPaint(HWND__* p0, tagPAINTSTRUCT* p1);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int ReleaseDC(HWND__* p0, HDC__* p1);
    [DllImport("msimg32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int TransparentBlt(HDC__* p0, int p1, int p2, int p3, int p4, HDC__* p5, int p6, int p7, int p8, int p9, uint p10);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int BitBlt(HDC__* p0, int p1, int p2, int p3, int p4, HDC__* p5, int p6, int p7, uint p8);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern HBITMAP__* LoadBitmapA(HINSTANCE__* p0, sbyte* p1);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern void* SelectObject(HDC__* p0, void* p1);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern HBITMAP__* CreateCompatibleBitmap(HDC__* p0, int p1, int p2);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern HDC__* CreateCompatibleDC(HDC__* p0);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern HDC__* GetDC(HWND__* p0);
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int InvalidateRect(HWND__* p0, [In] tagRECT* p1, int p2);
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int SetPixelV(HDC__* p0, int p1, int p2, uint p3);
    [DllImport("ucrtbased.dll", CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    public static extern double sin(double p0);
    [DllImport("ucrtbased.dll", CallingConvention = CallingConvention.Cdecl)]
    [SuppressUnmanagedCodeSecurity]
    public static extern double cos(double p0);
    /// <summary>
    /// fopen and fclose pass an opaque _iobuf pointer, the C runtime FILE structure, so a file
    /// opened here must be closed through the same runtime.
    /// </summary>
    [DllImport("ucrtbased.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "fclose")]
    [SuppressUnmanagedCodeSecurity]
    public static extern int fclose([In] _iobuf* p0);
    [DllImport("ucrtbased.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "fopen")]
    [SuppressUnmanagedCodeSecurity]
    public static extern _iobuf* fopen(sbyte* p0, sbyte* p1);
    [DllImport("ucrtbased.dll")]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint _WinMainCRTStartup();

    /// <summary>
    /// Has the TIMERPROC callback shape of window, message, timer id and tick time. Only hWnd is
    /// read.
    /// </summary>
    public static void TimerProc2(HWND__* hWnd, uint uMsg, uint idEvent, uint dwTime)
    {
        Module.hdc = Module.GetDC(hWnd);

        // Raster code 13369376 is SRCCOPY, so the background overwrites hdcWork and erases the
        // previous frame. It must run before the overlay, or it would cover it.
        Module.BitBlt(Module.hdcWork, 0, 0, 520, 520, Module.memdc, 0, 0, 13369376U);

        // The source x is fa * 128, so fa 0 reads memdc columns 0..127 and fa 1 reads columns
        // 128..255, both from rows 520..551. Color 16711935 (0xFF00FF, magenta in COLORREF order)
        // is skipped as transparent, and the frame lands at 196,244 on hdcWork.
        Module.TransparentBlt(Module.hdcWork, 196, 244, 128, 32, Module.memdc, Module.fa * 128, 520, 128, 32, 16711935U);

        Module.fa++;
        // This wraps fa so it alternates 0, 1, 0, 1 and the source rectangle never goes past the
        // second frame.
        if (Module.fa >= 2)
        {
            Module.fa = 0;
        }

        Module.ReleaseDC(hWnd, Module.hdc);
        // A null rect invalidates the whole client area, and erase flag 0 keeps the background
        // from being cleared before the repaint.
        Module.InvalidateRect(hWnd, null, 0);
    }

    //==当たり判定==
    public static int HitHantei(int x, int y, int w, int h, int x2, int y2, int w2, int h2)
    {
        int result = 0;
        // The comparisons are strict, so rectangles that only share an edge do not hit. For
        // example, x=0 and w=10 against x2=10 gives 10 > 10, which is false, so the result is 0.
        if (x + w > x2 && x < x2 + w2 && y2 < y + h && y < y2 + h2)
        {
            //ヒット
            result = 1;
        }
        return result;
    }

    //==反射計算==
    public static int Hanekaeri(int Kakudo, int Keisya)
    {
        int w, h;
        // w is the tilt turned by 180 degrees and serves as the reference axis, and h becomes the
        // angle measured relative to it.
        w = Keisya - 180;
        // One wrap either way brings h into 0..359, so the angle and tilt are expected to already be
        // in degrees within 0..359.
        h = Kakudo - w;
        if (h >= 360)
        {
            h = h - 360;
        }
        if (h < 0)
        {
            h = h + 360;
        }
        // These steps compute |h-180|+180. This folds any h in 0..180 to 360-h and leaves 180..360
        // unchanged. Example: Kakudo 90 and Keisya 180 give w 0 and h 90, then |90-180|+180 = 270.
        h = h - 180;
        if (h < 0)
        {
            h = -h;
        }
        h = h + 180;
        // Adding w back restores an absolute angle. Since h is 180..360 and w is -180..179, the
        // sum is 0..539, and one subtraction brings it into 0..359. In the example, 270 + 0
        // returns 270.
        Kakudo = h + w;
        if (Kakudo >= 360)
        {
            Kakudo = Kakudo - 360;
        }
        return Kakudo;
    }
}
