/*
 * Stand-in for the handheld's own libraries: coredll.dll (Windows CE), SystemLib.dll and MoLog.dll (the vendor's).
 * Only the functions that the suite calls. The build compiles this one file into libcoredll.so, libSystemLib.so
 * and libMoLog.so, where Mono looks for those DLLs. Where the handheld would act, it prints on standard output.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* coredll: keys */
void keybd_event(unsigned char bVk, unsigned char bScan, int dwFlags, int dwExtraInfo)
{
    printf("keybd_event 0x%02X %s\n", bVk, (dwFlags & 0x0002) ? "up" : "down");
    fflush(stdout);
}

/* A key is held when its decimal code is listed in DEVICE_KEYS_DOWN (comma-separated). */
int GetAsyncKeyState(int vKey)
{
    const char *keys = getenv("DEVICE_KEYS_DOWN");
    while (keys != NULL && *keys != '\0')
    {
        char *end;
        long key = strtol(keys, &end, 10);
        if (end != keys && key == vKey)
        {
            return 0x8000;
        }
        keys = strchr(end, ',');
        if (keys != NULL)
        {
            keys++;
        }
    }
    return 0;
}

/* coredll: windows. No other program of the handheld runs here, so there is no window to find. */
void *FindWindowW(const void *lpClassName, const void *lpWindowName)
{
    return NULL;
}

int SetWindowPos(void *hWnd, void *hWndInsertAfter, int x, int y, int cx, int cy, unsigned int uFlags)
{
    return 1;
}

int SetForegroundWindow(void *hWnd)
{
    return 1;
}

/* coredll: registry (ERROR_SUCCESS) */
int RegFlushKey(void *hKey)
{
    return 0;
}

/* SystemLib */
int SysSetInputMode(int dwInputChangeButtons)
{
    return 0;
}

/* MoLog */
static char moLogUser[256];

void MoLogSetBaseInfo(const char *host, const char *term, const char *user, int group)
{
    snprintf(moLogUser, sizeof(moLogUser), "%s", user != NULL ? user : "");
}

void MoLogMessage(int EventId, int LogAttr, const char *src, const char *JobName, const char *Message, void *info)
{
    printf("MoLog %c %s %s %s: %s\n", LogAttr, src, JobName, moLogUser, Message);
    fflush(stdout);
}
