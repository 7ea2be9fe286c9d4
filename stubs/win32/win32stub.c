/*
 * Stand-in for the few Windows functions that ElvoBex declares in NativeWin32 (gdi32 and user32),
 * for Mono on X11. ElvoBex.exe.config maps gdi32.dll and user32.dll to this library. Each function
 * does on the X display what Windows does where X can: GetDeviceCaps gives the screen's DPI,
 * mouse_event clicks at the pointer through XTest, FindWindow and FindWindowEx find windows by
 * title (FindWindowEx also one level further down, where Mono puts a form's controls inside its
 * client window), GetWindowThreadProcessId reads the window's _NET_WM_PID or, where Mono's windows
 * have none, asks the X-Resource extension which process owns the window, and SendMessage's
 * BM_CLICK clicks the window's centre. Otherwise each answers as Windows does when there is no
 * such window: 0.
 * Windows' class names have no X counterpart, so they are not compared.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/extensions/XTest.h>
#include <X11/extensions/XRes.h>

#define LOGPIXELSX	88
#define LOGPIXELSY	90
#define MOUSEEVENTF_LEFTDOWN	0x0002
#define MOUSEEVENTF_LEFTUP	0x0004
#define BM_CLICK	0x00F5

/* One display connection of our own, used under one lock, so Mono's own X connection and the
 * agent's threads do not interfere. */
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Display *display;
static int (*previous_handler)(Display *, XErrorEvent *);

/* A window that vanishes between two calls is a failed call, as on Windows, not a fatal X error. */
static int ignore_error(Display *d, XErrorEvent *e) { return 0; }

static Display *begin(void)
{
	pthread_mutex_lock(&lock);
	if (!display)
		display = XOpenDisplay(NULL);
	if (display)
		previous_handler = XSetErrorHandler(ignore_error);
	return display;
}

static void end(void)
{
	if (display) {
		XSync(display, False);
		XSetErrorHandler(previous_handler);
	}
	pthread_mutex_unlock(&lock);
}

static int has_title(Display *d, Window w, const char *title)
{
	char *name = NULL;
	int found = XFetchName(d, w, &name) && name && strcmp(name, title) == 0;
	if (name)
		XFree(name);
	return found;
}

/* The first child of parent after 'after' (0: from the first) titled title, searched depth levels
 * down. */
static Window find_child(Display *d, Window parent, Window after, const char *title, int depth)
{
	Window root, up, *children = NULL, found = 0;
	unsigned int count = 0, i = 0;
	if (!XQueryTree(d, parent, &root, &up, &children, &count))
		return 0;
	if (after)
		while (i < count && children[i++] != after)
			;
	for (; i < count && !found; i++) {
		if (has_title(d, children[i], title))
			found = children[i];
		else if (depth > 1)
			found = find_child(d, children[i], 0, title, depth - 1);
	}
	if (children)
		XFree(children);
	return found;
}

int GetDeviceCaps(void *hdc, int index)
{
	Display *d = begin();
	int dpi = 0;
	if (d && index == LOGPIXELSX && DisplayWidthMM(d, DefaultScreen(d)) > 0)
		dpi = (int)(DisplayWidth(d, DefaultScreen(d)) * 25.4 / DisplayWidthMM(d, DefaultScreen(d)) + 0.5);
	if (d && index == LOGPIXELSY && DisplayHeightMM(d, DefaultScreen(d)) > 0)
		dpi = (int)(DisplayHeight(d, DefaultScreen(d)) * 25.4 / DisplayHeightMM(d, DefaultScreen(d)) + 0.5);
	end();
	return dpi;
}

/* Without MOUSEEVENTF_MOVE, Windows ignores dx and dy: the buttons act where the pointer is. */
void mouse_event(int flags, int dx, int dy, int data, uintptr_t extra)
{
	Display *d = begin();
	if (d && (flags & MOUSEEVENTF_LEFTDOWN))
		XTestFakeButtonEvent(d, 1, True, CurrentTime);
	if (d && (flags & MOUSEEVENTF_LEFTUP))
		XTestFakeButtonEvent(d, 1, False, CurrentTime);
	end();
}

/* Top-level windows; a window manager's frame puts them one level down. */
void *FindWindow(const char *class_name, const char *title)
{
	Display *d = begin();
	Window w = d && title ? find_child(d, DefaultRootWindow(d), 0, title, 2) : 0;
	end();
	return (void *)(uintptr_t)w;
}

void *FindWindowEx(void *parent, void *after, const char *class_name, const char *title)
{
	Display *d = begin();
	Window w = 0;
	if (d && title)
		w = find_child(d, parent ? (Window)(uintptr_t)parent : DefaultRootWindow(d), (Window)(uintptr_t)after, title, 2);
	end();
	return (void *)(uintptr_t)w;
}

/* X has no thread ids: the process id stands in for the nonzero thread id that Windows returns. */
int GetWindowThreadProcessId(void *window, int *process_id)
{
	Display *d = begin();
	Atom type;
	int format, pid = 0;
	unsigned long items, left;
	unsigned char *data = NULL;
	XResClientIdSpec spec = { (XID)(uintptr_t)window, XRES_CLIENT_ID_PID_MASK };
	XResClientIdValue *ids = NULL;
	long id_count = 0;
	if (d && window && XGetWindowProperty(d, (Window)(uintptr_t)window, XInternAtom(d, "_NET_WM_PID", False), 0, 1,
			False, XA_CARDINAL, &type, &format, &items, &left, &data) == Success && data && items == 1)
		pid = (int)*(unsigned long *)data;
	if (data)
		XFree(data);
	if (d && window && !pid && XResQueryClientIds(d, 1, &spec, &id_count, &ids) == Success && id_count > 0 && (pid = XResGetClientPid(&ids[0])) < 0)
		pid = 0;
	if (ids)
		XResClientIdsDestroy(id_count, ids);
	end();
	if (process_id)
		*process_id = pid;
	return pid;
}

intptr_t SendMessage(void *window, int message, intptr_t wparam, intptr_t lparam)
{
	Display *d = begin();
	XWindowAttributes a;
	Window child;
	int x, y;
	if (d && window && message == BM_CLICK && XGetWindowAttributes(d, (Window)(uintptr_t)window, &a)
			&& XTranslateCoordinates(d, (Window)(uintptr_t)window, DefaultRootWindow(d), a.width / 2, a.height / 2, &x, &y, &child)) {
		XTestFakeMotionEvent(d, -1, x, y, CurrentTime);
		XTestFakeButtonEvent(d, 1, True, CurrentTime);
		XTestFakeButtonEvent(d, 1, False, CurrentTime);
	}
	end();
	return 0;
}
