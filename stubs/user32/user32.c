/* Stand-in for the few user32.dll calls of NativeWIN32, over Xlib: a window handle is an X
   window id. Built as libuser32.so, which Mono loads for DllImport("user32.dll"). */
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/Xutil.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define SW_HIDE 0
#define SW_MINIMIZE 6
#define SWP_NOMOVE 0x0002
#define SWP_HIDEWINDOW 0x0080
#define WM_CLOSE 0x0010

static int ignore_errors(Display *d, XErrorEvent *e) { return 0; }

/* Each call has a display connection of its own: callers come from several threads. */
static Display *open_display(void)
{
    XSetErrorHandler(ignore_errors);
    return XOpenDisplay(NULL);
}

static void close_display(Display *d)
{
    XSync(d, False);
    XCloseDisplay(d);
}

void *FindWindow(const char *class_name, const char *title)
{
    Display *d = open_display();
    Window root, parent, *children = NULL, found = 0;
    unsigned int count = 0;
    if (!d) return NULL;
    if (XQueryTree(d, DefaultRootWindow(d), &root, &parent, &children, &count)) {
        for (unsigned int i = 0; i < count && !found; i++) {
            char *name = NULL;
            if (XFetchName(d, children[i], &name) && name) {
                if (strcmp(name, title) == 0) found = children[i];
                XFree(name);
            }
        }
        if (children) XFree(children);
    }
    close_display(d);
    return (void *)(uintptr_t)found;
}

int GetWindowThreadProcessId(void *hwnd, int *pid)
{
    Display *d = open_display();
    Atom type;
    int format;
    unsigned long items, after;
    unsigned char *data = NULL;
    *pid = 0;
    if (!d) return 0;
    if (hwnd && XGetWindowProperty(d, (Window)hwnd, XInternAtom(d, "_NET_WM_PID", False), 0, 1, False,
                                   XA_CARDINAL, &type, &format, &items, &after, &data) == Success && data) {
        if (items == 1) *pid = (int)*(unsigned long *)data;
        XFree(data);
    }
    close_display(d);
    return *pid ? 1 : 0;
}

int ShowWindow(void *hwnd, int cmd)
{
    Display *d = open_display();
    if (!d) return 0;
    if (cmd == SW_HIDE) {
        XUnmapWindow(d, (Window)hwnd);
    } else if (cmd == SW_MINIMIZE) {
        XMapWindow(d, (Window)hwnd);
        XIconifyWindow(d, (Window)hwnd, DefaultScreen(d));
    } else {
        XMapRaised(d, (Window)hwnd);
    }
    close_display(d);
    return 1;
}

int SetWindowPos(void *hwnd, int after, int x, int y, int cx, int cy, int flags)
{
    Display *d = open_display();
    if (!d) return 0;
    if (!(flags & SWP_NOMOVE)) XMoveWindow(d, (Window)hwnd, x, y);
    if (flags & SWP_HIDEWINDOW) XUnmapWindow(d, (Window)hwnd);
    close_display(d);
    return 1;
}

int SendMessage(void *hwnd, int msg, int wparam, int lparam)
{
    Display *d = open_display();
    XEvent e;
    if (!d) return 0;
    if (msg == WM_CLOSE) {
        memset(&e, 0, sizeof e);
        e.xclient.type = ClientMessage;
        e.xclient.window = (Window)hwnd;
        e.xclient.message_type = XInternAtom(d, "WM_PROTOCOLS", False);
        e.xclient.format = 32;
        e.xclient.data.l[0] = XInternAtom(d, "WM_DELETE_WINDOW", False);
        e.xclient.data.l[1] = CurrentTime;
        XSendEvent(d, (Window)hwnd, False, NoEventMask, &e);
    }
    close_display(d);
    return 0;
}

int SetForegroundWindow(void *hwnd)
{
    Display *d = open_display();
    if (!d) return 0;
    XRaiseWindow(d, (Window)hwnd);
    XSetInputFocus(d, (Window)hwnd, RevertToParent, CurrentTime);
    close_display(d);
    return 1;
}

int FlashWindow(void *hwnd, int invert)
{
    Display *d = open_display();
    XWMHints *hints;
    if (!d) return 0;
    hints = XGetWMHints(d, (Window)hwnd);
    if (!hints) hints = XAllocWMHints();
    hints->flags |= XUrgencyHint;
    XSetWMHints(d, (Window)hwnd, hints);
    XFree(hints);
    close_display(d);
    return 1;
}
