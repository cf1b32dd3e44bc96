/* Stand-in for the two calls the client makes into Windows' user32: the active window and its
   show state. The player reads the state back to show the window as minimized. */
static int show_state = 1; /* SW_SHOWNORMAL */

void *GetActiveWindow(void) { return (void *)1; }

int ShowWindow(void *hwnd, int cmd)
{
    int was_visible = show_state != 0;
    if (hwnd != 0) show_state = cmd;
    return was_visible;
}

int GetWindowShowState(void) { return show_state; }

void ResetWindowShowState(void) { show_state = 1; }
