/* Stand-in for the parts of Windows' kernel32.dll that JALRILOR calls, for Mono on
   Linux (App.config maps kernel32.dll to libkernel32.so). Each function does the
   real work with POSIX calls. The Win32 error code is handed back in errno: Mono
   reads errno after a P/Invoke declared with SetLastError=true. */
#ifndef K32_H
#define K32_H
#include <errno.h>
#include <stdint.h>
#include <pthread.h>
#include <wchar.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef uint16_t WCHAR;		/* .NET strings are marshalled as UTF-16 */

#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_PATH_NOT_FOUND 3
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_INVALID_PARAMETER 87
#define ERROR_SHARING_VIOLATION 32
#define ERROR_FILE_EXISTS 80
#define ERROR_ALREADY_EXISTS 183
#define ERROR_IO_PENDING 997
#define WAIT_OBJECT_0 0
#define WAIT_TIMEOUT 258
#define WAIT_FAILED 0xFFFFFFFF

/* Event and timer objects. Mono looks at the first bytes of a handle's block when a
   SafeWaitHandle is closed, so they stay zero; blocks are never freed for that reason. */
enum { K32_EVENT = 1, K32_TIMER };
typedef struct k32_obj {
	char zero[64];
	int kind;
	pthread_mutex_t lock;
	pthread_cond_t cond;
	int signaled, manual;
	int64_t due_ns, period_ns;	/* timer: CLOCK_REALTIME due time, 0 = not set */
} k32_obj;

BOOL k32_fail(int win32err);		/* sets the error, returns 0 */
int k32_win32_error(int posix_errno);
k32_obj *k32_new(int kind, int manual, int signaled);
/* UTF-16 path to a POSIX path: '\' becomes '/', "\\.\COMn" becomes "COMn". Caller frees. */
char *k32_path(const WCHAR *path);
#endif
