/*
 * Stand-in for the two user32 functions that Form1 imports to let the user drag its borderless
 * window. Moving a window is the window manager's work, so these do nothing and report that.
 * Built into libuser32.so beside PhotoView.exe by PhotoView.csproj.
 */

int ReleaseCapture(void)
{
    return 0;
}

int SendMessage(void *hWnd, int msg, int wParam, int lParam)
{
    return 0;
}
