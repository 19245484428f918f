/* Stand-in for the two profile (INI file) functions of Windows' kernel32 that ac_pvm's IniFile
 * calls through DllImport("kernel32"): GetPrivateProfileString and WritePrivateProfileString.
 * ac_pvm.exe.config maps kernel32 to this library under Mono. Sections and keys match without
 * regard to case; a '\' in the file path is a directory separator, as on Windows. A NULL value
 * deletes the key. Build: gcc -shared -fPIC -o libkernel32profile.so profile.c */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

#define LINE_MAX_LEN 4096

static char *unix_path(const char *path)
{
    char *p = strdup(path), *c;
    for (c = p; *c; c++)
        if (*c == '\\')
            *c = '/';
    return p;
}

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s))
        s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1]))
        *--e = '\0';
    return s;
}

/* Is line a "[section]" header? Gives the name in *name (inside line). */
static int section_of(char *line, char **name)
{
    char *s = trim(line), *e;
    if (*s != '[' || (e = strchr(s, ']')) == NULL)
        return 0;
    *e = '\0';
    *name = trim(s + 1);
    return 1;
}

/* Is line "key=value"? Splits it in place. */
static int entry_of(char *line, char **key, char **value)
{
    char *s = trim(line), *eq = strchr(s, '=');
    if (*s == ';' || eq == NULL)
        return 0;
    *eq = '\0';
    *key = trim(s);
    *value = trim(eq + 1);
    return 1;
}

static void copy_out(char *ret, int size, const char *value)
{
    if (size <= 0)
        return;
    strncpy(ret, value, size - 1);
    ret[size - 1] = '\0';
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path)
{
    char line[LINE_MAX_LEN], *name, *k, *v, *file = unix_path(path);
    int in_section = 0;
    FILE *f = fopen(file, "r");
    free(file);
    copy_out(ret, size, def ? def : "");
    if (f == NULL)
        return (int)strlen(ret);
    while (fgets(line, sizeof line, f)) {
        if (section_of(line, &name)) {
            in_section = strcasecmp(name, section) == 0;
        } else if (in_section && entry_of(line, &k, &v) && strcasecmp(k, key) == 0) {
            copy_out(ret, size, v);
            break;
        }
    }
    fclose(f);
    return (int)strlen(ret);
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    char line[LINE_MAX_LEN], copy[LINE_MAX_LEN], *name, *k, *v, *file = unix_path(path);
    char *out = NULL;
    size_t len = 0;
    int in_section = 0, section_seen = 0, done = 0;
    FILE *f = fopen(file, "r"), *mem = open_memstream(&out, &len);
    if (f != NULL) {
        while (fgets(line, sizeof line, f)) {
            strcpy(copy, line);
            if (section_of(copy, &name)) {
                if (in_section && !done && value != NULL) {
                    fprintf(mem, "%s=%s\r\n", key, value);
                    done = 1;
                }
                in_section = strcasecmp(name, section) == 0;
                section_seen |= in_section;
            } else if (in_section && !done && entry_of(copy, &k, &v) && strcasecmp(k, key) == 0) {
                if (value != NULL)
                    fprintf(mem, "%s=%s\r\n", key, value);
                done = 1;
                continue;
            }
            fputs(line, mem);
        }
        fclose(f);
    }
    if (!done && value != NULL) {
        if (!section_seen)
            fprintf(mem, "[%s]\r\n", section);
        fprintf(mem, "%s=%s\r\n", key, value);
    }
    fclose(mem);
    f = fopen(file, "w");
    free(file);
    if (f == NULL) {
        free(out);
        return 0;
    }
    fwrite(out, 1, len, f);
    fclose(f);
    free(out);
    return 1;
}
