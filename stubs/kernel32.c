/*
 * Stand-in for Windows' kernel32.dll, which this machine lacks: the one function LanvoZa calls,
 * CreateFile, for the named pipes \\.\pipe\<pid>cout, \\.\pipe\<pid>cerr and \\.\pipe\<pid>cin
 * that its console launcher (stubs/LanvoZa.com) makes. The launcher builds it with cc and
 * preloads it into Mono, which looks kernel32's functions up among the process's symbols.
 *
 * The pipe \\.\pipe\NAME is the FIFO NAME in the folder named by LANVOZA_PIPE_DIR (default
 * TMPDIR, else /tmp). Mono's FileStream accepts only handles that Mono itself opened (0, which a
 * SafeFileHandle takes for invalid, never), so the pipe is opened through Mono's own
 * System.IO.MonoIO.Open, called with the runtime's embedding API that the mono executable
 * exports. Any other name, or a pipe that does not exist, gives INVALID_HANDLE_VALUE.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

/* The mono runtime's embedding API. */
typedef struct _MonoMethodDesc MonoMethodDesc;
extern void *mono_get_corlib(void);
extern void *mono_domain_get(void);
extern void *mono_class_from_name(void *image, const char *name_space, const char *name);
extern MonoMethodDesc *mono_method_desc_new(const char *name, int include_namespace);
extern void *mono_method_desc_search_in_class(MonoMethodDesc *desc, void *klass);
extern void mono_method_desc_free(MonoMethodDesc *desc);
extern void *mono_string_new(void *domain, const char *text);
extern void *mono_runtime_invoke(void *method, void *object, void **params, void **exception);
extern void *mono_object_unbox(void *object);

#define GENERIC_WRITE 0x40000000u
#define INVALID_HANDLE_VALUE ((intptr_t)-1)

static const char pipe_prefix[] = "\\\\.\\pipe\\";

/* MonoIO.Open(path, FileMode.Open, FileAccess.Read or Write, FileShare.ReadWrite, FileOptions.None). */
static intptr_t open_with_mono(const char *path, int write)
{
    MonoMethodDesc *description = mono_method_desc_new(
        "System.IO.MonoIO:Open(string,System.IO.FileMode,System.IO.FileAccess,System.IO.FileShare,"
        "System.IO.FileOptions,System.IO.MonoIOError&)", 1);
    void *open = mono_method_desc_search_in_class(description,
        mono_class_from_name(mono_get_corlib(), "System.IO", "MonoIO"));
    int mode = 3, access = write ? 2 : 1, share = 3, options = 0, error = 0;
    void *params[] = { mono_string_new(mono_domain_get(), path), &mode, &access, &share, &options, &error };
    void *exception = NULL, *handle;

    mono_method_desc_free(description);
    if (open == NULL)
        return INVALID_HANDLE_VALUE;
    handle = mono_runtime_invoke(open, NULL, params, &exception);
    if (exception != NULL || error != 0)
        return INVALID_HANDLE_VALUE;
    return *(intptr_t *)mono_object_unbox(handle);
}

intptr_t CreateFile(const char *file_name, uint32_t desired_access, uint32_t share_mode,
                    void *security_attributes, uint32_t creation_disposition,
                    uint32_t flags_and_attributes, uint32_t template_file)
{
    const char *folder = getenv("LANVOZA_PIPE_DIR");
    char path[4096];
    struct stat info;

    if (strncmp(file_name, pipe_prefix, strlen(pipe_prefix)) != 0) {
        errno = ENOENT;
        return INVALID_HANDLE_VALUE;
    }
    if (folder == NULL)
        folder = getenv("TMPDIR");
    snprintf(path, sizeof path, "%s/%s", folder != NULL ? folder : "/tmp", file_name + strlen(pipe_prefix));
    if (stat(path, &info) != 0 || !S_ISFIFO(info.st_mode)) {
        errno = ENOENT;
        return INVALID_HANDLE_VALUE;
    }
    return open_with_mono(path, (desired_access & GENERIC_WRITE) != 0);
}
