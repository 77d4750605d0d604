/* Stand-in for the hotkey app FnKey: a process named FnKey that runs until it is stopped. */
#include <unistd.h>

int main(void)
{
    for (;;)
        pause();
}
