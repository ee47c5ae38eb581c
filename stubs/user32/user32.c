/* Stands in for the Windows user32 library on this machine: the one window the player opens,
   found by its title and renamed, as TextReplaceController.RenameMainWindow does through
   FindWindow and SetWindowTextW. A new title is printed on standard output. */
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define WINDOW ((void*)1)
static char title[1024];   /* UTF-8 */
static int is_open;

/* UTF-16 (with surrogate pairs) to UTF-8, cut to the buffer size. */
static void to_utf8(const uint16_t* s, char* out, size_t size)
{
    size_t n = 0;
    while (s && *s) {
        uint32_t c = *s++;
        if (c >= 0xD800 && c < 0xDC00 && *s >= 0xDC00 && *s < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*s++ - 0xDC00);
        char b[4]; int k;
        if (c < 0x80) { b[0] = (char)c; k = 1; }
        else if (c < 0x800) { b[0] = (char)(0xC0 | c >> 6); b[1] = (char)(0x80 | (c & 0x3F)); k = 2; }
        else if (c < 0x10000) { b[0] = (char)(0xE0 | c >> 12); b[1] = (char)(0x80 | (c >> 6 & 0x3F)); b[2] = (char)(0x80 | (c & 0x3F)); k = 3; }
        else { b[0] = (char)(0xF0 | c >> 18); b[1] = (char)(0x80 | (c >> 12 & 0x3F)); b[2] = (char)(0x80 | (c >> 6 & 0x3F)); b[3] = (char)(0x80 | (c & 0x3F)); k = 4; }
        if (n + k >= size) break;
        memcpy(out + n, b, k); n += k;
    }
    out[n] = 0;
}

/* Opens the one window with this title (called by the host with Application.productName). */
void* OpenWindow(const uint16_t* text)
{
    to_utf8(text, title, sizeof title);
    is_open = 1;
    return WINDOW;
}

/* Answers the window only when windowName equals its current title. */
void* FindWindow(const char* className, const char* windowName)
{
    (void)className;
    return is_open && windowName && strcmp(windowName, title) == 0 ? WINDOW : NULL;
}

int SetWindowTextW(void* hwnd, const uint16_t* text)
{
    if (!is_open || hwnd != WINDOW) return 0;
    to_utf8(text, title, sizeof title);
    printf("window title: %s\n", title);
    fflush(stdout);
    return 1;
}
