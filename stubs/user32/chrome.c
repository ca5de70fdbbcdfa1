/* Stand-in for chrome.exe: writes its arguments, one per line, to <its own path>.args, opens one
   window with _NET_WM_PID set, and leaves on WM_DELETE_WINDOW or when killed. Runs give the
   window a title with xdotool. */
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <stdio.h>
#include <unistd.h>

int main(int argc, char **argv)
{
    char path[4096];
    FILE *f;
    Display *d = XOpenDisplay(NULL);
    Window w;
    Atom delete_window;
    long pid = getpid();
    XEvent e;

    snprintf(path, sizeof path, "%s.args", argv[0]);
    if ((f = fopen(path, "w"))) {
        for (int i = 1; i < argc; i++) fprintf(f, "%s\n", argv[i]);
        fclose(f);
    }
    if (!d) return 1;
    w = XCreateSimpleWindow(d, DefaultRootWindow(d), 0, 0, 640, 480, 0, 0, 0xffffff);
    XChangeProperty(d, w, XInternAtom(d, "_NET_WM_PID", False), XA_CARDINAL, 32, PropModeReplace,
                    (unsigned char *)&pid, 1);
    delete_window = XInternAtom(d, "WM_DELETE_WINDOW", False);
    XSetWMProtocols(d, w, &delete_window, 1);
    XMapWindow(d, w);
    for (;;) {
        XNextEvent(d, &e);
        if (e.type == ClientMessage && (Atom)e.xclient.data.l[0] == delete_window) break;
    }
    XCloseDisplay(d);
    return 0;
}
