/* TEMPORARY (serial helper's own testing; the file helper's file.c replaces it) */
#include <fcntl.h>
#include <stdlib.h>
#include <unistd.h>
#include "kernel32.h"
void *CreateFileW(const WCHAR *name, DWORD access, DWORD share, void *sec, DWORD disp, DWORD flags, void *tmpl)
{
	char *p = k32_path(name);
	int fd = open(p, O_RDWR | O_NOCTTY);
	free(p);
	if (fd < 0) { k32_fail(k32_win32_error(errno)); return (void *)(intptr_t)-1; }
	return (void *)(intptr_t)fd;
}
BOOL ReadFile(void *h, void *buf, DWORD n, DWORD *done, void *ov)
{
	ssize_t r = read((int)(intptr_t)h, buf, n);
	if (r < 0) return k32_fail(k32_win32_error(errno));
	*done = r; return 1;
}
BOOL WriteFile(void *h, const void *buf, DWORD n, DWORD *done, void *ov)
{
	ssize_t r = write((int)(intptr_t)h, buf, n);
	if (r < 0) return k32_fail(k32_win32_error(errno));
	*done = r; return 1;
}
BOOL CloseHandle(void *h) { return close((int)(intptr_t)h) ? k32_fail(k32_win32_error(errno)) : 1; }
