/* Stand-in for kernel32.dll's WTSGetActiveConsoleSessionId, for LaunchFnkey under Mono: the active
   console session is 0, the session id that Mono gives every process. */
unsigned int WTSGetActiveConsoleSessionId(void)
{
    return 0;
}
