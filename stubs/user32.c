/*
 * Stand-in for the Windows user32.dll, over Xlib: only the three calls that Win32Window makes.
 * Windows are the windows of the X display ($DISPLAY), found by their title (WM_NAME); a
 * registered message is the X atom of its name, so every process gets one number for one name;
 * a posted message is an X ClientMessage (message_type = message, data.l[0] = wParam,
 * data.l[1] = lParam). Mono loads it as libuser32.so for DllImport("user32.dll").
 */
#include <string.h>
#include <stdint.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>

static Display *s_display;
static int s_failed;

static Display *display(void)
{
	if (s_display == NULL)
		s_display = XOpenDisplay(NULL);
	return s_display;
}

/* A window that is gone while we look at it or post to it must not end the process. */
static int note_error(Display *d, XErrorEvent *e)
{
	(void)d; (void)e;
	s_failed = 1;
	return 0;
}

static Window find_by_name(Display *d, Window w, const char *title)
{
	Window root, parent, *children = NULL, found = 0;
	unsigned int n, i;
	char *name = NULL;

	if (XFetchName(d, w, &name) && name != NULL) {
		int same = strcmp(name, title) == 0;
		XFree(name);
		if (same)
			return w;
	}
	if (!XQueryTree(d, w, &root, &parent, &children, &n))
		return 0;
	for (i = 0; i < n && found == 0; i++)
		found = find_by_name(d, children[i], title);
	if (children != NULL)
		XFree(children);
	return found;
}

/* The class name is not looked at: the panel passes none. */
uintptr_t FindWindow(const char *class_name, const char *window_name)
{
	Display *d = display();
	XErrorHandler old;
	Window w;

	(void)class_name;
	if (d == NULL || window_name == NULL)
		return 0;
	old = XSetErrorHandler(note_error);
	w = find_by_name(d, DefaultRootWindow(d), window_name);
	XSync(d, False);
	XSetErrorHandler(old);
	return w;
}

unsigned int RegisterWindowMessage(const char *name)
{
	Display *d = display();
	return d == NULL ? 0 : (unsigned int)XInternAtom(d, name, False);
}

int PostMessage(uintptr_t window, unsigned int message, intptr_t wparam, intptr_t lparam)
{
	Display *d = display();
	XErrorHandler old;
	XEvent ev;
	Status sent;

	if (d == NULL)
		return 0;
	memset(&ev, 0, sizeof ev);
	ev.xclient.type = ClientMessage;
	ev.xclient.window = window;
	ev.xclient.message_type = message;
	ev.xclient.format = 32;
	ev.xclient.data.l[0] = wparam;
	ev.xclient.data.l[1] = lparam;
	old = XSetErrorHandler(note_error);
	s_failed = 0;
	sent = XSendEvent(d, window, False, NoEventMask, &ev);
	XSync(d, False);
	XSetErrorHandler(old);
	return sent != 0 && !s_failed;
}
