/* Stand-in for keybd_event of the handheld's coredll.dll: it sends the keystroke to the X display
   through the XTest extension. The build compiles it to libcoredll.so beside the exe, where Mono
   finds it for "coredll.dll". Only Control and the letter keys are known. */
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <X11/extensions/XTest.h>

#define VK_CONTROL 0x11
#define KEYEVENTF_KEYUP 0x02

static Display *oDisplay = NULL;

void keybd_event(unsigned char bVk, unsigned char bScan, unsigned int dwFlags, unsigned int dwExtraInfo)
{
	KeySym iKeySym;
	if (bVk == VK_CONTROL) {
		iKeySym = XK_Control_L;
	} else if (bVk >= 'A' && bVk <= 'Z') {
		iKeySym = XK_a + (bVk - 'A');
	} else {
		return;
	}
	if (oDisplay == NULL) {
		oDisplay = XOpenDisplay(NULL);
		if (oDisplay == NULL) {
			return;
		}
	}
	XTestFakeKeyEvent(oDisplay, XKeysymToKeycode(oDisplay, iKeySym), !(dwFlags & KEYEVENTF_KEYUP), CurrentTime);
	XFlush(oDisplay);
}
