/* Stand-in for the Windows desktop calls the game makes (user32.dll): there is no Windows desktop here.
   Cursors load as none, the foreground window is none, and nothing is shown or set. */
#include <stddef.h>

static void *s_cursor;

void *LoadCursorFromFile(const void *filename) { return NULL; }
void *SetCursor(void *cursor) { void *previous = s_cursor; s_cursor = cursor; return previous; }
void *GetCursor(void) { return s_cursor; }
void *GetForegroundWindow(void) { return NULL; }
int ShowWindow(void *window, int command) { return 0; }
int SystemParametersInfo(unsigned int action, unsigned int param, const void *value, unsigned int flags) { return 0; }
