/* Stand-in for the vendor's native HardwareID.dll (a device reader, not rebuilt here).
   GetHardwareID returns this machine's id, read from the system's machine id, in
   dash-separated groups of four characters, as malloc'd memory (Mono frees it).
   Build: gcc -shared -fPIC -o stubs/libHardwareID.so stubs/HardwareID.c */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>

char *GetHardwareID(int hdd, int nic, int cpu, int bios, const char *registrationCode)
{
    char id[64] = "";
    FILE *f = fopen("/etc/machine-id", "r");
    if (f == NULL)
        f = fopen("/var/lib/dbus/machine-id", "r");
    if (f != NULL) {
        if (fgets(id, sizeof id, f) == NULL)
            id[0] = '\0';
        fclose(f);
    }
    char *hid = malloc(2 * sizeof id);
    int n = 0;
    for (int i = 0; id[i] != '\0' && id[i] != '\n'; i++) {
        if (i > 0 && i % 4 == 0)
            hid[n++] = '-';
        hid[n++] = (char)toupper((unsigned char)id[i]);
    }
    hid[n] = '\0';
    return hid;
}
