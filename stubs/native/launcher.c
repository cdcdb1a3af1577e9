/* Stand-in for SysaTo.Launcher.Win.Wrapper.x86.dll and .x64.dll, the native launcher wrapper that
   the add-in's system information asks for the operating system type (004: OsTypex86Wrapper,
   OsTypex64Wrapper). Init takes the add-in's version (not needed here) and must come first;
   GetOsType then tells the operating system this runs on, from uname: 1 Windows (never here: this
   stand-in is built only off Windows), 2 macOS, 3 Linux, 0 another one, -1 before Init. */
#include <string.h>
#include <sys/utsname.h>

static int initialized;

void Init(int major, int minor, int fix, int build)
{
    (void)major;
    (void)minor;
    (void)fix;
    (void)build;
    initialized = 1;
}

int GetOsType(void)
{
    struct utsname name;

    if (!initialized)
    {
        return -1;
    }

    if (uname(&name) != 0)
    {
        return 0;
    }

    return strcmp(name.sysname, "Darwin") == 0 ? 2 : strcmp(name.sysname, "Linux") == 0 ? 3 : 0;
}
