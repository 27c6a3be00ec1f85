/*
 * Stand-in for the Windows print spooler (winspool.drv), so that RawPrinterHelper can run under
 * Mono. It exports just the functions RawPrinterHelper imports. Any printer name opens; each
 * document's bytes are appended, unchanged, to a file named after the printer inside the folder
 * that SPOOL_DIR names (the current folder when it is unset).
 *
 * Build: gcc -shared -fPIC -o winspool.drv winspool.c
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct
{
    const char *doc_name;
    const char *output_file;
    const char *data_type;
} DOC_INFO_1A;

typedef struct
{
    char *path;
    FILE *file;
} PRINTER;

int OpenPrinterA(const char *name, void **handle, void *defaults)
{
    const char *dir = getenv("SPOOL_DIR");
    PRINTER *printer;

    (void) defaults;
    if (name == NULL || handle == NULL)
        return 0;
    if (dir == NULL || *dir == '\0')
        dir = ".";
    printer = calloc(1, sizeof(PRINTER));
    printer->path = malloc(strlen(dir) + strlen(name) + 2);
    sprintf(printer->path, "%s/%s", dir, name);
    *handle = printer;
    return 1;
}

int StartDocPrinterA(void *handle, unsigned int level, DOC_INFO_1A *info)
{
    PRINTER *printer = handle;

    (void) level;
    (void) info;
    printer->file = fopen(printer->path, "ab");
    return printer->file != NULL;
}

int StartPagePrinter(void *handle)
{
    return handle != NULL;
}

int WritePrinter(void *handle, const void *bytes, unsigned int count, unsigned int *written)
{
    PRINTER *printer = handle;

    if (printer->file == NULL)
        return 0;
    *written = (unsigned int) fwrite(bytes, 1, count, printer->file);
    return *written == count;
}

int EndPagePrinter(void *handle)
{
    return handle != NULL;
}

int EndDocPrinter(void *handle)
{
    PRINTER *printer = handle;
    int closed;

    if (printer->file == NULL)
        return 0;
    closed = fclose(printer->file) == 0;
    printer->file = NULL;
    return closed;
}

int ClosePrinter(void *handle)
{
    PRINTER *printer = handle;

    if (printer->file != NULL)
        fclose(printer->file);
    free(printer->path);
    free(printer);
    return 1;
}
