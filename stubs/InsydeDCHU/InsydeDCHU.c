/* Stand-in for InsydeDCHU.dll, the native DCHU library over the laptop's BIOS/EC: a device kept in
   memory. The app-setting pages and, for each command, the bytes last sent with SetDCHU_Data are
   held here, so that what is written is what is read back. Each call returns 1, or 0 when it would
   leave these arrays. */
#include <string.h>

#define PAGES 16
#define PAGE_SIZE 256
#define COMMANDS 256
#define DATA_SIZE 256

static unsigned char pages[PAGES][PAGE_SIZE];
static unsigned char commandData[COMMANDS][DATA_SIZE];

static int InBounds(int index, int count, int offset, int length, int size)
{
    return index >= 0 && index < count && offset >= 0 && length >= 0 && offset + length <= size;
}

int GetDCHU_Data_Integer(int command, int *data)
{
    if (!InBounds(command, COMMANDS, 0, sizeof *data, DATA_SIZE))
        return 0;
    memcpy(data, commandData[command], sizeof *data);
    return 1;
}

int SetDCHU_Data(int command, const unsigned char *buffer, int length)
{
    if (!InBounds(command, COMMANDS, 0, length, DATA_SIZE))
        return 0;
    memcpy(commandData[command], buffer, length);
    return 1;
}

int GetDCHU_Data_Buffer(int command, unsigned char *buffer)
{
    if (!InBounds(command, COMMANDS, 0, DATA_SIZE, DATA_SIZE))
        return 0;
    memcpy(buffer, commandData[command], DATA_SIZE);
    return 1;
}

int ReadAppSettings(int page, int offset, int length, unsigned char *buffer)
{
    if (!InBounds(page, PAGES, offset, length, PAGE_SIZE))
        return 0;
    memcpy(buffer, pages[page] + offset, length);
    return 1;
}

int WriteAppSettings(int page, int offset, int length, const unsigned char *buffer)
{
    if (!InBounds(page, PAGES, offset, length, PAGE_SIZE))
        return 0;
    memcpy(pages[page] + offset, buffer, length);
    return 1;
}
