// Win32 types that Module uses, under their Windows SDK names; each holds only the fields that
// the program or the stand-in uses, in the SDK's order.
internal struct HWND__
{
}

internal struct HDC__
{
}

internal struct HMENU__
{
}

internal struct HINSTANCE__
{
}

internal struct HICON__
{
}

internal struct HBITMAP__
{
}

internal struct _iobuf
{
}

internal struct tagRECT
{
}

internal unsafe struct tagMSG
{
    public HWND__* hwnd;
    public uint message;
    public uint wParam;
}

internal unsafe struct tagWNDCLASSEXA
{
    public uint cbSize;
    public void* lpfnWndProc;
    public HICON__* hIcon;
    public HICON__* hCursor;
    public void* hbrBackground;
    public sbyte* lpszClassName;
}

internal unsafe struct tagPAINTSTRUCT
{
    public HDC__* hdc;
}

internal unsafe delegate int WNDPROC(HWND__* p0, uint p1, uint p2, int p3);

internal unsafe delegate void TIMERPROC(HWND__* p0, uint p1, uint p2, uint p3);
