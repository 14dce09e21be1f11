/* kernel32 stand-in: last error, events, waitable timers, waits, power state. */
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include "kernel32.h"

BOOL k32_fail(int win32err) { errno = win32err; return 0; }

int k32_win32_error(int e)
{
	switch (e) {
	case ENOENT: return ERROR_FILE_NOT_FOUND;
	case ENOTDIR: return ERROR_PATH_NOT_FOUND;
	case EACCES: case EPERM: case EROFS: case EISDIR: return ERROR_ACCESS_DENIED;
	case EBADF: return ERROR_INVALID_HANDLE;
	case ENOMEM: return ERROR_NOT_ENOUGH_MEMORY;
	case EEXIST: return ERROR_FILE_EXISTS;
	case EBUSY: case EAGAIN: return ERROR_SHARING_VIOLATION;
	default: return ERROR_INVALID_PARAMETER;
	}
}

char *k32_path(const WCHAR *path)
{
	size_t n = 0, i, o = 0;
	char *s;
	while (path[n]) n++;
	s = malloc(n * 3 + 1);
	if (!s) return NULL;
	i = (n > 4 && path[0] == '\\' && path[1] == '\\' && path[2] == '.' && path[3] == '\\') ? 4 : 0;
	for (; i < n; i++) {	/* UTF-16 to UTF-8; paths here stay in the BMP */
		unsigned c = path[i];
		if (c == '\\') c = '/';
		if (c < 0x80) s[o++] = (char)c;
		else if (c < 0x800) { s[o++] = 0xC0 | (c >> 6); s[o++] = 0x80 | (c & 0x3F); }
		else { s[o++] = 0xE0 | (c >> 12); s[o++] = 0x80 | ((c >> 6) & 0x3F); s[o++] = 0x80 | (c & 0x3F); }
	}
	s[o] = 0;
	return s;
}

static int64_t now_ns(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_REALTIME, &ts);
	return (int64_t)ts.tv_sec * 1000000000 + ts.tv_nsec;
}

k32_obj *k32_new(int kind, int manual, int signaled)
{
	k32_obj *o = calloc(1, sizeof(k32_obj));
	if (!o) { k32_fail(ERROR_NOT_ENOUGH_MEMORY); return NULL; }
	o->kind = kind; o->manual = manual; o->signaled = signaled;
	pthread_mutex_init(&o->lock, NULL);
	pthread_cond_init(&o->cond, NULL);
	return o;
}

void SetLastError(DWORD err) { errno = (int)err; }
DWORD GetLastError(void) { return (DWORD)errno; }

void *CreateEventW(void *attr, BOOL manual, BOOL initial, const WCHAR *name)
{
	return k32_new(K32_EVENT, manual, initial);
}

static BOOL set_signal(void *h, int on)
{
	k32_obj *o = h;
	if (!o) return k32_fail(ERROR_INVALID_HANDLE);
	pthread_mutex_lock(&o->lock);
	o->signaled = on;
	if (on) pthread_cond_broadcast(&o->cond);
	pthread_mutex_unlock(&o->lock);
	return 1;
}
BOOL SetEvent(void *h) { return set_signal(h, 1); }
BOOL ResetEvent(void *h) { return set_signal(h, 0); }

void *CreateWaitableTimerW(void *attr, BOOL manual, const WCHAR *name)
{
	return k32_new(K32_TIMER, manual, 0);
}

/* DueTime: < 0 relative, in 100 ns; > 0 absolute UTC FILETIME. Period in ms. */
BOOL SetWaitableTimer(void *h, const int64_t *due, int period, void *routine, void *arg, BOOL resume)
{
	k32_obj *o = h;
	if (!o || o->kind != K32_TIMER) return k32_fail(ERROR_INVALID_HANDLE);
	pthread_mutex_lock(&o->lock);
	o->due_ns = *due < 0 ? now_ns() - *due * 100 : (*due - 116444736000000000LL) * 100;
	o->period_ns = (int64_t)period * 1000000;
	o->signaled = 0;
	pthread_cond_broadcast(&o->cond);
	pthread_mutex_unlock(&o->lock);
	return 1;
}

BOOL CancelWaitableTimer(void *h)
{
	k32_obj *o = h;
	if (!o || o->kind != K32_TIMER) return k32_fail(ERROR_INVALID_HANDLE);
	pthread_mutex_lock(&o->lock);
	o->due_ns = 0;
	pthread_mutex_unlock(&o->lock);
	return 1;
}

/* The timer's due time passing makes it signaled (and sets the next period). */
static void timer_check(k32_obj *o)
{
	if (o->kind != K32_TIMER || !o->due_ns || now_ns() < o->due_ns) return;
	o->signaled = 1;
	o->due_ns = o->period_ns ? o->due_ns + o->period_ns : 0;
}

DWORD WaitForSingleObject(void *h, DWORD ms)
{
	k32_obj *o = h;
	int64_t end = now_ns() + (int64_t)ms * 1000000;
	DWORD r = WAIT_TIMEOUT;
	if (!o || (o->kind != K32_EVENT && o->kind != K32_TIMER)) { k32_fail(ERROR_INVALID_HANDLE); return WAIT_FAILED; }
	pthread_mutex_lock(&o->lock);
	for (;;) {
		int64_t t, wake;
		struct timespec ts;
		timer_check(o);
		if (o->signaled) {
			if (!o->manual) o->signaled = 0;
			r = WAIT_OBJECT_0;
			break;
		}
		t = now_ns();
		if (ms != 0xFFFFFFFF && t >= end) break;
		wake = ms == 0xFFFFFFFF ? t + 1000000000 : end;
		if (o->kind == K32_TIMER && o->due_ns && o->due_ns < wake) wake = o->due_ns;
		ts.tv_sec = wake / 1000000000; ts.tv_nsec = wake % 1000000000;
		pthread_cond_timedwait(&o->cond, &o->lock, &ts);
	}
	pthread_mutex_unlock(&o->lock);
	return r;
}

/* No power management to keep awake here: hand back the previous state as Windows does. */
DWORD SetThreadExecutionState(DWORD flags)
{
	static DWORD state = 0x80000000;
	DWORD old = state;
	if (flags & 0x80000000) state = flags; else state = (state & 0x80000000) | flags;
	return old;
}
