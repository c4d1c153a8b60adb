/* The kernel32 calls of the Win32 platform, for Mono on Linux (mapped by Quaratia.dll.config). */
#include <fcntl.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <unistd.h>

#define GENERIC_READ 0x80000000u
#define FILE_SHARE_READ 1u

/* Opens an existing file or folder and holds a lock on it as the share mode asks: a read that
   others may read beside takes a shared lock, anything else an exclusive one, so an open that
   conflicts fails while the handle is held. -1 (INVALID_HANDLE_VALUE) when it fails. */
intptr_t CreateFile(const char *name, uint32_t access, uint32_t share, void *security,
	uint32_t disposition, uint32_t flags, void *template)
{
	int fd = open(name, O_RDONLY);
	if (fd < 0)
		return -1;
	int shared = access == GENERIC_READ && (share & FILE_SHARE_READ);
	if (flock(fd, (shared ? LOCK_SH : LOCK_EX) | LOCK_NB) != 0) {
		close(fd);
		return -1;
	}
	return fd;
}

int CloseHandle(intptr_t handle)
{
	return close((int)handle) == 0;
}

int SetEnvironmentVariable(const char *name, const char *value)
{
	return (value ? setenv(name, value, 1) : unsetenv(name)) == 0;
}

/* Paths here have no 8.3 form: the short name is the path itself. */
uint32_t GetShortPathName(const char *path, char *buffer, uint32_t size)
{
	size_t length = strlen(path);
	if (length >= size)
		return length + 1;
	memcpy(buffer, path, length + 1);
	return length;
}
