/*
 * Drives Module's code directly, without a message loop. Creating the window runs WndProc's
 * WM_CREATE setup, then pixels planted in memdc and read back from hdcWork check each TimerProc2
 * call, and plain calls check HitHantei and Hanekaeri.
 */
using System.Runtime.InteropServices;
using System.Security;
using Xunit;

public unsafe class ModuleTests
{
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    static extern uint GetPixel(HDC__* p0, int p1, int p2);

    [Fact]
    public void TimerProc2DrawsTheTwoFramesInTurnOverTheBackground()
    {
        tagWNDCLASSEXA wc;
        HWND__* hWnd;
        fixed (byte* name = "Program"u8)
        {
            wc.lpfnWndProc = (void*)Marshal.GetFunctionPointerForDelegate(Module.wndProc);
            wc.lpszClassName = (sbyte*)name;
            Module.RegisterClassExA(&wc);
            hWnd = Module.CreateWindowExA(0, (sbyte*)name, (sbyte*)name, 0, 0, 0, 520, 520, null, null, null, null);
        }
        // A pixel of frame 0, one of frame 1, and a magenta one of frame 0 over a marked background pixel.
        Module.SetPixelV(Module.memdc, 10, 525, 255);
        Module.SetPixelV(Module.memdc, 148, 526, 65280);
        Module.SetPixelV(Module.memdc, 30, 527, 16711935);
        Module.SetPixelV(Module.memdc, 226, 251, 16711680);
        Module.TimerProc2(hWnd, 275, 1, 0); // WM_TIMER
        // Pixel (10,525) of frame 0 lands at (206,249) in the work bitmap.
        Assert.Equal(255U, GetPixel(Module.hdcWork, 206, 249));
        // The magenta pixel of frame 0 maps onto (226,251), yet the marked background pixel there
        // survives, so magenta is not drawn.
        Assert.Equal(16711680U, GetPixel(Module.hdcWork, 226, 251));
        Module.TimerProc2(hWnd, 275, 1, 0);
        // The second call switches to frame 1, whose pixel (148,526) lands at (216,250).
        Assert.Equal(65280U, GetPixel(Module.hdcWork, 216, 250));
        Assert.Equal(0U, GetPixel(Module.hdcWork, 206, 249));
        Module.TimerProc2(hWnd, 275, 1, 0);
        Assert.Equal(255U, GetPixel(Module.hdcWork, 206, 249));
    }

    [Fact]
    public void HitHanteiHitsOnOverlapButNotOnTouchingEdges()
    {
        Assert.Equal(1, Module.HitHantei(0, 0, 10, 10, 5, 5, 10, 10));
        // The second box starts at x 10, where the first ends, so touching edges count as no hit.
        Assert.Equal(0, Module.HitHantei(0, 0, 10, 10, 10, 0, 10, 10));
        Assert.Equal(0, Module.HitHantei(0, 0, 10, 10, 0, 10, 10, 10));
    }

    [Fact]
    public void HanekaeriMirrorsAboutTheSurfaceAndWrapsAt360()
    {
        Assert.Equal(315, Module.Hanekaeri(45, 180));
        Assert.Equal(240, Module.Hanekaeri(300, 90));
        Assert.Equal(80, Module.Hanekaeri(100, 270));
        // With surface 270, an angle of 100 becomes 80, but 45 comes back unchanged.
        Assert.Equal(45, Module.Hanekaeri(45, 270));
    }
}
