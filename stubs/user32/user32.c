/* Stand-in for the Windows desktop's user32.dll: only SystemParametersInfo, which Wallpaper.cs
   calls to make the desktop reread the wallpaper. There is no desktop here: it prints the call
   and returns success. */
#include <stdio.h>

int SystemParametersInfo(int uAction, int uParam, const char *lpvParam, int fuWinIni)
{
    printf("SystemParametersInfo(%d, %d, \"%s\", %d)\n", uAction, uParam, lpvParam ? lpvParam : "", fuWinIni);
    fflush(stdout);
    return 1;
}
