/* Stand-in for the Windows host (user32, gdi32, msimg32) on Linux: only the calls that the
   program and its tests make. One X11 window, its message loop and one timer; DCs whose bitmaps
   are arrays of 0xRRGGBB pixels. */
#define _GNU_SOURCE
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/select.h>
#include <time.h>

typedef int (*WNDPROC)(void *, unsigned, unsigned, int);
typedef void (*TIMERPROC)(void *, unsigned, unsigned, unsigned);
typedef struct { int w, h; unsigned *px; } BITMAP;
typedef struct { BITMAP *bmp; } DC;
typedef struct { unsigned cbSize; WNDPROC lpfnWndProc; } WNDCLASSEXA;
typedef struct { void *hwnd; unsigned message, wParam; } MSG;
typedef struct { DC *hdc; } PAINTSTRUCT;

static Display *dpy;
static Window win;
static Atom wmDelete;
static XImage *image;
static BITMAP winBmp;
static DC winDc = { &winBmp };
static WNDPROC wndProc;
static TIMERPROC timerProc;
static unsigned timerId, timerMs;
static long long timerDue;
static int needPaint, quit, quitCode;

#define SWAP_RB(c) (((c) >> 16 & 255) | ((c) & 0xff00) | ((c) & 255) << 16)
#define INSIDE(b, x, y) ((x) >= 0 && (y) >= 0 && (x) < (b)->w && (y) < (b)->h)

static long long now_ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec * 1000LL + t.tv_nsec / 1000000;
}

unsigned short RegisterClassExA(const WNDCLASSEXA *wc)
{
    wndProc = wc->lpfnWndProc;
    return 1;
}

void *CreateWindowExA(unsigned ex, const char *cls, const char *title, unsigned style, int x, int y,
                      int w, int h, void *parent, void *menu, void *inst, void *param)
{
    if (!dpy && !(dpy = XOpenDisplay(NULL)))
        return NULL;
    win = XCreateSimpleWindow(dpy, DefaultRootWindow(dpy), 0, 0, w, h, 0, 0, 0);
    XStoreName(dpy, win, title);
    XSelectInput(dpy, win, ExposureMask);
    wmDelete = XInternAtom(dpy, "WM_DELETE_WINDOW", False);
    XSetWMProtocols(dpy, win, &wmDelete, 1);
    winBmp = (BITMAP){ w, h, calloc(w * h, 4) };
    image = XCreateImage(dpy, DefaultVisual(dpy, DefaultScreen(dpy)), 24, ZPixmap, 0,
                         (char *)winBmp.px, w, h, 32, 0);
    needPaint = 1;
    wndProc((void *)win, 1, 0, 0); /* WM_CREATE */
    return (void *)win;
}

int ShowWindow(void *hwnd, int cmd)
{
    XMapWindow(dpy, win);
    return 0;
}

int UpdateWindow(void *hwnd)
{
    if (needPaint)
        wndProc(hwnd, 15, 0, 0); /* WM_PAINT */
    return 1;
}

int InvalidateRect(void *hwnd, const void *rect, int erase)
{
    needPaint = 1;
    return 1;
}

int GetMessageA(MSG *msg, void *hwnd, unsigned min, unsigned max)
{
    XEvent ev;
    fd_set fds;
    struct timeval tv;
    long long wait;

    msg->hwnd = (void *)win;
    for (;;)
    {
        if (quit)
        {
            msg->message = 18; /* WM_QUIT */
            msg->wParam = quitCode;
            return 0;
        }
        while (XPending(dpy))
        {
            XNextEvent(dpy, &ev);
            needPaint |= ev.type == Expose;
            if (ev.type == ClientMessage && (Atom)ev.xclient.data.l[0] == wmDelete)
            {
                msg->message = 16; /* WM_CLOSE */
                return 1;
            }
        }
        if (needPaint)
        {
            msg->message = 15; /* WM_PAINT */
            return 1;
        }
        wait = timerProc ? timerDue - now_ms() : -1;
        if (timerProc && wait <= 0)
        {
            timerDue = now_ms() + timerMs;
            msg->message = 275; /* WM_TIMER */
            msg->wParam = timerId;
            return 1;
        }
        FD_ZERO(&fds);
        FD_SET(ConnectionNumber(dpy), &fds);
        tv = (struct timeval){ wait / 1000, wait % 1000 * 1000 };
        select(ConnectionNumber(dpy) + 1, &fds, NULL, NULL, wait < 0 ? NULL : &tv);
    }
}

int TranslateMessage(const MSG *msg) { return 0; }

int DispatchMessageA(const MSG *msg)
{
    if (msg->message == 275 && timerProc)
        timerProc(msg->hwnd, 275, msg->wParam, (unsigned)now_ms());
    else
        wndProc(msg->hwnd, msg->message, msg->wParam, 0);
    return 0;
}

int DefWindowProcA(void *hwnd, unsigned message, unsigned wParam, int lParam)
{
    if (message == 16) /* WM_CLOSE destroys the window, as DestroyWindow would */
        wndProc(hwnd, 2, 0, 0); /* WM_DESTROY */
    return 0;
}

void PostQuitMessage(int code)
{
    quit = 1;
    quitCode = code;
}

unsigned SetTimer(void *hwnd, unsigned id, unsigned ms, TIMERPROC proc)
{
    timerId = id;
    timerMs = ms;
    timerProc = proc;
    timerDue = now_ms() + ms;
    return id;
}

int KillTimer(void *hwnd, unsigned id)
{
    timerProc = NULL;
    return 1;
}

DC *GetDC(void *hwnd) { return &winDc; }

int ReleaseDC(void *hwnd, DC *dc) { return 1; }

DC *BeginPaint(void *hwnd, PAINTSTRUCT *ps)
{
    needPaint = 0;
    return ps->hdc = &winDc;
}

int EndPaint(void *hwnd, const PAINTSTRUCT *ps)
{
    XPutImage(dpy, win, DefaultGC(dpy, DefaultScreen(dpy)), image, 0, 0, 0, 0, winBmp.w, winBmp.h);
    return 1;
}

void *LoadIconA(void *inst, const char *name) { return (void *)1; }

void *LoadCursorA(void *inst, const char *name) { return (void *)1; }

void *GetStockObject(int i) { return (void *)1; }

DC *CreateCompatibleDC(DC *dc) { return calloc(1, sizeof(DC)); }

BITMAP *CreateCompatibleBitmap(DC *dc, int w, int h)
{
    BITMAP *b = malloc(sizeof(BITMAP));
    *b = (BITMAP){ w, h, calloc(w * h, 4) };
    return b;
}

void *SelectObject(DC *dc, BITMAP *bmp)
{
    BITMAP *old = dc->bmp;
    dc->bmp = bmp;
    return old;
}

int DeleteDC(DC *dc)
{
    free(dc);
    return 1;
}

int DeleteObject(BITMAP *bmp)
{
    if (bmp)
        free(bmp->px);
    free(bmp);
    return 1;
}

/* Resource NAME is the 24-bit NAME.bmp beside this library, so beside the program. */
BITMAP *LoadBitmapA(void *inst, const char *name)
{
    Dl_info info;
    char path[4096];
    unsigned char head[54], *row;
    BITMAP *b;
    FILE *f;
    int x, y, stride;

    dladdr((void *)LoadBitmapA, &info);
    snprintf(path, sizeof path, "%.*s%s.bmp", (int)(strrchr(info.dli_fname, '/') + 1 - info.dli_fname),
             info.dli_fname, name);
    if (!(f = fopen(path, "rb")) || fread(head, 1, 54, f) != 54)
        return NULL;
    b = CreateCompatibleBitmap(NULL, *(int *)(head + 18), *(int *)(head + 22));
    stride = (b->w * 3 + 3) & ~3;
    row = malloc(stride);
    fseek(f, *(int *)(head + 10), SEEK_SET);
    for (y = b->h - 1; y >= 0 && fread(row, 1, stride, f) == (size_t)stride; y--)
        for (x = 0; x < b->w; x++)
            b->px[y * b->w + x] = row[x * 3] | row[x * 3 + 1] << 8 | row[x * 3 + 2] << 16;
    free(row);
    fclose(f);
    return b;
}

static int blt(DC *d, int x, int y, int w, int h, DC *s, int sx, int sy, int keyed, unsigned key)
{
    int i, j;
    unsigned c;

    for (j = 0; j < h; j++)
        for (i = 0; i < w; i++)
            if (INSIDE(d->bmp, x + i, y + j) && INSIDE(s->bmp, sx + i, sy + j))
            {
                c = s->bmp->px[(sy + j) * s->bmp->w + sx + i];
                if (!keyed || c != key)
                    d->bmp->px[(y + j) * d->bmp->w + x + i] = c;
            }
    return 1;
}

int BitBlt(DC *d, int x, int y, int w, int h, DC *s, int sx, int sy, unsigned rop)
{
    return blt(d, x, y, w, h, s, sx, sy, 0, 0);
}

int TransparentBlt(DC *d, int x, int y, int w, int h, DC *s, int sx, int sy, int sw, int sh,
                   unsigned key)
{
    return blt(d, x, y, w, h, s, sx, sy, 1, SWAP_RB(key));
}

int SetPixelV(DC *dc, int x, int y, unsigned color)
{
    if (!INSIDE(dc->bmp, x, y))
        return 0;
    dc->bmp->px[y * dc->bmp->w + x] = SWAP_RB(color);
    return 1;
}

unsigned GetPixel(DC *dc, int x, int y)
{
    return INSIDE(dc->bmp, x, y) ? SWAP_RB(dc->bmp->px[y * dc->bmp->w + x]) : 0xFFFFFFFF; /* CLR_INVALID */
}
