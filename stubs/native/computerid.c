/* Stand-in for ComputerID.dll and ComputerIDx64.dll, the native library that the add-in's system
   information asks for this machine's host id (004: ComputerIdx86Wrapper, ComputerIdx64Wrapper).
   HostID writes the id of this machine, read from /etc/machine-id or, where that is missing, the
   host name, as a text ending in a null byte; it returns 1 (true) on success, 0 otherwise. */
#include <stdio.h>
#include <string.h>
#include <unistd.h>

int HostID(char *buffer, int len)
{
    FILE *file;
    size_t count = 0;

    if (buffer == NULL || len <= 0)
    {
        return 0;
    }

    file = fopen("/etc/machine-id", "r");
    if (file != NULL)
    {
        count = fread(buffer, 1, (size_t)len - 1, file);
        fclose(file);
    }

    buffer[count] = '\0';
    buffer[strcspn(buffer, "\r\n")] = '\0';
    if (buffer[0] == '\0' && gethostname(buffer, (size_t)len) != 0)
    {
        return 0;
    }

    buffer[len - 1] = '\0';
    return 1;
}
