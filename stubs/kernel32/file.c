/* kernel32 stand-in: files. A file handle is the POSIX file descriptor. Overlapped
   reads and writes are done at once at the OVERLAPPED offset, then the event is set. */
#define _GNU_SOURCE
#include <fcntl.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <sys/stat.h>
#include <unistd.h>
#include "kernel32.h"

#define INVALID_HANDLE ((void *)(intptr_t)-1)
typedef struct { uintptr_t internal, internal_high; DWORD offset, offset_high; void *event; } OVERLAPPED;
typedef struct { DWORD low, high; } FILETIME;

BOOL SetEvent(void *h);
static int fd_of(void *h) { return (int)(intptr_t)h; }
static BOOL fail_errno(void) { return k32_fail(k32_win32_error(errno)); }

/* Access: GENERIC_READ 0x80000000, GENERIC_WRITE 0x40000000. Disposition: CREATE_NEW 1,
   CREATE_ALWAYS 2, OPEN_EXISTING 3, OPEN_ALWAYS 4, TRUNCATE_EXISTING 5. Share modes are not kept. */
void *CreateFileW(const WCHAR *name, DWORD access, DWORD share, void *sa, DWORD disp, DWORD flags, void *tmpl)
{
	static const int dflags[] = { 0, O_CREAT | O_EXCL, O_CREAT | O_TRUNC, 0, O_CREAT, O_TRUNC };
	int rw = (access & 0x80000000) ? ((access & 0x40000000) ? O_RDWR : O_RDONLY) : O_WRONLY;
	char *path = k32_path(name);
	int fd;
	if (!path) { k32_fail(ERROR_NOT_ENOUGH_MEMORY); return INVALID_HANDLE; }
	if (disp < 1 || disp > 5) { free(path); k32_fail(ERROR_INVALID_PARAMETER); return INVALID_HANDLE; }
	fd = open(path, rw | dflags[disp] | O_NOCTTY | O_CLOEXEC, 0666);
	free(path);
	if (fd < 0) { fail_errno(); return INVALID_HANDLE; }
	return (void *)(intptr_t)fd;
}

/* Events and timers (pointers) stay: sync.c never frees them */
BOOL CloseHandle(void *h) { return ((uintptr_t)h > 0x7FFFFFFF || !close(fd_of(h))) ? 1 : fail_errno(); }

static BOOL rw_file(void *h, void *buf, DWORD n, DWORD *done, OVERLAPPED *ov, int wr)
{
	ssize_t r;
	if (ov) {
		off_t off = (off_t)ov->offset | (off_t)ov->offset_high << 32;
		r = wr ? pwrite(fd_of(h), buf, n, off) : pread(fd_of(h), buf, n, off);
	} else
		r = wr ? write(fd_of(h), buf, n) : read(fd_of(h), buf, n);
	if (r < 0) return fail_errno();
	if (done) *done = (DWORD)r;
	if (ov) {
		ov->internal = 0;
		ov->internal_high = (uintptr_t)r;
		if (ov->event) SetEvent(ov->event);
	}
	return 1;
}
BOOL ReadFile(void *h, void *buf, DWORD n, DWORD *done, OVERLAPPED *ov) { return rw_file(h, buf, n, done, ov, 0); }
BOOL WriteFile(void *h, void *buf, DWORD n, DWORD *done, OVERLAPPED *ov) { return rw_file(h, buf, n, done, ov, 1); }

BOOL GetOverlappedResult(void *h, OVERLAPPED *ov, DWORD *done, BOOL wait)
{
	*done = (DWORD)ov->internal_high;
	return ov->internal ? k32_fail((int)ov->internal) : 1;
}

BOOL CancelIo(void *h) { return 1; }	/* nothing is ever pending */

BOOL GetFileSizeEx(void *h, int64_t *size)
{
	struct stat st;
	if (fstat(fd_of(h), &st)) return fail_errno();
	*size = st.st_size;
	return 1;
}

/* FILETIME: 100 ns since 1601. Linux keeps no creation time: the status change time stands in. */
static void to_ft(FILETIME *ft, struct timespec ts)
{
	uint64_t t;
	if (!ft) return;
	t = ((uint64_t)ts.tv_sec + 11644473600ULL) * 10000000 + ts.tv_nsec / 100;
	ft->low = (DWORD)t; ft->high = (DWORD)(t >> 32);
}
static struct timespec from_ft(const FILETIME *ft)
{
	struct timespec ts = { 0, UTIME_OMIT };
	uint64_t t;
	if (!ft) return ts;
	t = (uint64_t)ft->high << 32 | ft->low;
	ts.tv_sec = (time_t)(t / 10000000) - 11644473600LL;
	ts.tv_nsec = (long)(t % 10000000) * 100;
	return ts;
}

BOOL GetFileTime(void *h, FILETIME *c, FILETIME *a, FILETIME *w)
{
	struct stat st;
	if (fstat(fd_of(h), &st)) return fail_errno();
	to_ft(c, st.st_ctim); to_ft(a, st.st_atim); to_ft(w, st.st_mtim);
	return 1;
}

BOOL SetFileTime(void *h, const FILETIME *c, const FILETIME *a, const FILETIME *w)
{
	struct timespec ts[2] = { from_ft(a), from_ft(w) };
	return futimens(fd_of(h), ts) ? fail_errno() : 1;
}

/* Method: FILE_BEGIN 0, FILE_CURRENT 1, FILE_END 2, as SEEK_SET/CUR/END */
BOOL SetFilePointerEx(void *h, int64_t dist, int64_t *pos, DWORD method)
{
	off_t r = lseek(fd_of(h), dist, (int)method);
	if (r < 0) return fail_errno();
	if (pos) *pos = r;
	return 1;
}

BOOL SetEndOfFile(void *h)
{
	off_t r = lseek(fd_of(h), 0, SEEK_CUR);
	return (r < 0 || ftruncate(fd_of(h), r)) ? fail_errno() : 1;
}

BOOL CreateDirectoryW(const WCHAR *name, void *sa)
{
	char *path = k32_path(name);
	int r;
	if (!path) return k32_fail(ERROR_NOT_ENOUGH_MEMORY);
	r = mkdir(path, 0777);
	free(path);
	if (r && errno == EEXIST) return k32_fail(ERROR_ALREADY_EXISTS);
	return r ? fail_errno() : 1;
}

/* Type: MEM_COMMIT|MEM_RESERVE; pages come zeroed and read/write. The size is kept before the block. */
void *VirtualAlloc(void *addr, size_t size, DWORD type, DWORD protect)
{
	size_t *p = mmap(NULL, size + 4096, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS, -1, 0);
	if (p == MAP_FAILED) { k32_fail(ERROR_NOT_ENOUGH_MEMORY); return NULL; }
	*p = size + 4096;
	return (char *)p + 4096;
}

BOOL VirtualFree(void *addr, size_t size, DWORD type)
{
	size_t *p = (size_t *)((char *)addr - 4096);
	return munmap(p, *p) ? k32_fail(ERROR_INVALID_PARAMETER) : 1;
}
