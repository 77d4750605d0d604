/* Stand-in for user32.dll, the Windows shell's window functions, for LaunchFnkey under Mono:
   FindWindow gives a non-zero handle, as the shell does once the desktop is up. */
void *FindWindow(const char *lpClassName, const char *lpWindowName)
{
    return (void *)1;
}
