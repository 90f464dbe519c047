/* Stand-in for the game's native Windows helper U3DWindowEventsControl: there is no window to hook here.
   It keeps the callbacks it is given and answers with the plain defaults: no interception, no cursor. */
#include <stddef.h>

typedef void (*fullscreen_callback)(void);
typedef void (*log_callback)(const char *);

static fullscreen_callback s_fullscreen;
static log_callback s_log;
static void *s_cursor;

void win32_proc_set_fullscreen_callback(fullscreen_callback cb) { s_fullscreen = cb; }
void win32_proc_set_log_callback(log_callback cb) { s_log = cb; }
int win32_proc_intercept_init(void) { return 0; }
void win32_proc_intercept_release(void) { }
void win32_proc_set_cursor(void *cursor) { s_cursor = cursor; }
void *win32_proc_get_cursor(void) { return s_cursor; }
void *win32_proc_get_default_cursor(void) { return NULL; }
