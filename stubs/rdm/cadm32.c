/*
 * Stand-in for Cadm32.dll, the administration half of the RDM Server's ReaderLink API
 * (the real server can't be had on these machines). It serves the databases kept as
 * <name>.rdm text files in the folder that RDM_DATA_DIR names; crdm32.c reads them.
 * Only the calls RDMServices makes: s_login, s_logout, s_showDbs.
 */
#include <dirent.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define S_OKAY 0
#define E_NODIR -1 /* RDM_DATA_DIR unset, not a folder or unreadable */

static const char *data_dir(void)
{
    const char *dir = getenv("RDM_DATA_DIR");
    struct stat st;
    if (dir == NULL || stat(dir, &st) != 0 || !S_ISDIR(st.st_mode))
        return NULL;
    return dir;
}

/* Logs in: a session number > 0 into hSess. The stand-in has one user and takes any name. */
int16_t s_login(const char *conn_name, const char *user_name, const char *user_pw, uint16_t *hSess)
{
    (void)conn_name; (void)user_name; (void)user_pw;
    if (data_dir() == NULL)
        return E_NODIR;
    *hSess = 1;
    return S_OKAY;
}

int16_t s_logout(uint16_t hSess)
{
    (void)hSess;
    return S_OKAY;
}

static int compare_names(const void *a, const void *b)
{
    return strcmp(*(char *const *)a, *(char *const *)b);
}

/* The database names (file names less .rdm), sorted, from pos: at most nelems that fit in
 * buflen, each ended by a 0 byte; their count into actual. */
int16_t s_showDbs(int16_t pos, uint32_t nelems, uint8_t *buf, uint32_t buflen, uint32_t *actual, uint16_t hSess)
{
    const char *dir = data_dir();
    DIR *d;
    struct dirent *e;
    char **names = NULL;
    size_t count = 0, used = 0;
    (void)hSess;

    *actual = 0;
    if (dir == NULL || (d = opendir(dir)) == NULL)
        return E_NODIR;
    while ((e = readdir(d)) != NULL) {
        size_t len = strlen(e->d_name);
        if (len > 4 && strcmp(e->d_name + len - 4, ".rdm") == 0) {
            names = realloc(names, (count + 1) * sizeof(char *));
            names[count] = strndup(e->d_name, len - 4);
            count++;
        }
    }
    closedir(d);
    qsort(names, count, sizeof(char *), compare_names);

    for (size_t i = pos > 0 ? (size_t)pos : 0; i < count && *actual < nelems; i++) {
        size_t len = strlen(names[i]) + 1;
        if (used + len > buflen)
            break;
        memcpy(buf + used, names[i], len);
        used += len;
        (*actual)++;
    }
    for (size_t i = 0; i < count; i++)
        free(names[i]);
    free(names);
    return S_OKAY;
}
