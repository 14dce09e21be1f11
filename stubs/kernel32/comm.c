/* kernel32 stand-in: serial comm functions on a tty or pty handle (handle = fd), with termios.
   On a pseudo terminal, the modem-line calls the pty refuses are ignored: no line errors, no
   modem signals; once its other side has closed (EIO), it stays, silent, like a port without
   a cable. Read timeouts become VMIN/VTIME, so a plain read() keeps them. */
#include <stdint.h>
#include <termios.h>
#include <sys/ioctl.h>
#include <linux/serial.h>
#include "kernel32.h"

typedef struct { DWORD DCBlength, BaudRate, Flags; uint16_t wReserved, XonLim, XoffLim;
	uint8_t ByteSize, Parity, StopBits; char XonChar, XoffChar, ErrorChar, EofChar, EvtChar;
	uint16_t wReserved1; } DCB;
typedef struct { DWORD ReadIntervalTimeout, ReadTotalTimeoutMultiplier, ReadTotalTimeoutConstant,
	WriteTotalTimeoutMultiplier, WriteTotalTimeoutConstant; } COMMTIMEOUTS;
typedef struct { DWORD Flags, cbInQue, cbOutQue; } COMSTAT;

#define FD(h) ((int)(intptr_t)(h))
static const struct { DWORD baud; speed_t speed; } Speeds[] = { {300, B300}, {600, B600},
	{1200, B1200}, {2400, B2400}, {4800, B4800}, {9600, B9600}, {19200, B19200},
	{38400, B38400}, {57600, B57600}, {115200, B115200}, {230400, B230400} };
static struct serial_icounter_struct Counts[256];	/* line error counts at the last call, by fd */

static BOOL fail(void) { return k32_fail(k32_win32_error(errno)); }
static int refused(void) { return errno == EINVAL || errno == ENOTTY || errno == EIO; }

/* Queue sizes are the kernel's; this checks the handle and starts the error counts. */
BOOL SetupComm(void *h, DWORD in, DWORD out)
{
	struct termios t;
	if (tcgetattr(FD(h), &t)) return fail();
	if (FD(h) < 256 && ioctl(FD(h), TIOCGICOUNT, &Counts[FD(h)])) Counts[FD(h)] = (struct serial_icounter_struct){0};
	return 1;
}

BOOL GetCommState(void *h, DCB *d)
{
	struct termios t;
	size_t i;
	if (tcgetattr(FD(h), &t)) return fail();
	d->BaudRate = 0;
	for (i = 0; i < sizeof Speeds / sizeof *Speeds; i++)
		if (Speeds[i].speed == cfgetospeed(&t)) d->BaudRate = Speeds[i].baud;
	d->ByteSize = (t.c_cflag & CSIZE) == CS5 ? 5 : (t.c_cflag & CSIZE) == CS6 ? 6 : (t.c_cflag & CSIZE) == CS7 ? 7 : 8;
	d->Parity = !(t.c_cflag & PARENB) ? 0 : (t.c_cflag & CMSPAR) ? ((t.c_cflag & PARODD) ? 3 : 4) : (t.c_cflag & PARODD) ? 1 : 2;
	d->StopBits = (t.c_cflag & CSTOPB) ? 2 : 0;
	/* fBinary, fParity, fOutxCtsFlow, DTR enabled, RTS enabled or handshake */
	d->Flags = 1 | ((t.c_iflag & INPCK) ? 2 : 0) | ((t.c_cflag & CRTSCTS) ? 4 | 2 << 12 : 1 << 12) | 1 << 4;
	d->XonChar = t.c_cc[VSTART];
	d->XoffChar = t.c_cc[VSTOP];
	return 1;
}

static int line(int fd, int on, int bit)
{
	return ioctl(fd, on ? TIOCMBIS : TIOCMBIC, &bit) == 0 || refused();
}

BOOL SetCommState(void *h, const DCB *d)
{
	struct termios t;
	cc_t vmin, vtime;
	speed_t sp = 0;
	size_t i;
	int dtr = d->Flags >> 4 & 3, rts = d->Flags >> 12 & 3;
	for (i = 0; i < sizeof Speeds / sizeof *Speeds; i++)
		if (Speeds[i].baud == d->BaudRate) sp = Speeds[i].speed;
	if (!sp || d->ByteSize < 5 || d->ByteSize > 8 || d->Parity > 4) return k32_fail(ERROR_INVALID_PARAMETER);
	if (tcgetattr(FD(h), &t)) return fail();
	vmin = t.c_cc[VMIN]; vtime = t.c_cc[VTIME];
	cfmakeraw(&t);
	t.c_cc[VMIN] = vmin; t.c_cc[VTIME] = vtime;
	t.c_cflag = (t.c_cflag & ~(CSIZE | PARENB | PARODD | CMSPAR | CSTOPB | CRTSCTS)) | CLOCAL | CREAD
		| (d->ByteSize == 5 ? CS5 : d->ByteSize == 6 ? CS6 : d->ByteSize == 7 ? CS7 : CS8)
		| (d->Parity ? PARENB : 0) | (d->Parity == 1 || d->Parity == 3 ? PARODD : 0) | (d->Parity >= 3 ? CMSPAR : 0)
		| (d->StopBits ? CSTOPB : 0) | ((d->Flags & 4) || rts == 2 ? CRTSCTS : 0);
	if (d->Flags & 2) t.c_iflag |= INPCK;
	cfsetspeed(&t, sp);
	if (tcsetattr(FD(h), TCSANOW, &t)) return fail();
	if (!line(FD(h), dtr != 0, TIOCM_DTR) || (rts != 2 && !line(FD(h), rts != 0, TIOCM_RTS))) return fail();
	return 1;
}

/* No read timeouts: read() waits for a byte. Otherwise read() returns what has come, or waits
   for the first byte up to ReadTotalTimeoutConstant (in 0.1 s, at most 25.5 s). Writes block. */
BOOL SetCommTimeouts(void *h, const COMMTIMEOUTS *c)
{
	struct termios t;
	DWORD ms = c->ReadTotalTimeoutConstant;
	if (tcgetattr(FD(h), &t)) return fail();
	t.c_cc[VMIN] = !c->ReadIntervalTimeout && !c->ReadTotalTimeoutMultiplier && !ms;
	t.c_cc[VTIME] = ms > 25500 ? 255 : (ms + 99) / 100;
	return tcsetattr(FD(h), TCSANOW, &t) ? fail() : 1;
}

/* PURGE_TXABORT 1, PURGE_RXABORT 2, PURGE_TXCLEAR 4, PURGE_RXCLEAR 8 */
BOOL PurgeComm(void *h, DWORD flags)
{
	int rx = flags & 10, tx = flags & 5;
	if (!rx && !tx) return 1;
	return tcflush(FD(h), rx && tx ? TCIOFLUSH : rx ? TCIFLUSH : TCOFLUSH) ? fail() : 1;
}

/* Line errors since the last call (CE_RXOVER 1, CE_OVERRUN 2, CE_RXPARITY 4, CE_FRAME 8, CE_BREAK 0x10)
   and the queue counts */
BOOL ClearCommError(void *h, DWORD *errors, COMSTAT *stat)
{
	struct serial_icounter_struct c, *o;
	int in = 0, out = 0;
	DWORD e = 0;
	if ((ioctl(FD(h), FIONREAD, &in) || ioctl(FD(h), TIOCOUTQ, &out)) && !refused()) return fail();
	if (FD(h) < 256 && !ioctl(FD(h), TIOCGICOUNT, &c)) {
		o = &Counts[FD(h)];
		e = (c.buf_overrun != o->buf_overrun) | (c.overrun != o->overrun) << 1 | (c.parity != o->parity) << 2
			| (c.frame != o->frame) << 3 | (c.brk != o->brk) << 4;
		*o = c;
	}
	if (errors) *errors = e;
	if (stat) { stat->Flags = 0; stat->cbInQue = in; stat->cbOutQue = out; }
	return 1;
}

/* MS_CTS_ON 0x10, MS_DSR_ON 0x20, MS_RING_ON 0x40, MS_RLSD_ON 0x80 */
BOOL GetCommModemStatus(void *h, DWORD *stat)
{
	int m = 0;
	if (ioctl(FD(h), TIOCMGET, &m) && !refused()) return fail();
	*stat = (m & TIOCM_CTS ? 0x10 : 0) | (m & TIOCM_DSR ? 0x20 : 0) | (m & TIOCM_RI ? 0x40 : 0) | (m & TIOCM_CD ? 0x80 : 0);
	return 1;
}
