/*
 * Stand-in for winmm.dll's mciSendString (the Windows MCI sound device), for running the game
 * under Mono on Linux. It plays no sound: it keeps each alias that "open" gives it and that
 * alias's state, answers "status ... mode" from that state, and writes each open, play, stop and
 * close that it is given to standard error. Built by the game's build with gcc next to the .exe,
 * mapped from winmm.dll by the exe's config.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

#define MAX_ALIAS 64

struct alias { char name[256]; int playing; };
static struct alias aliases[MAX_ALIAS];
static int alias_count;

/* Reads the next word, or a "quoted" string, from *p into out. */
static int next_word(const char **p, char *out, size_t size)
{
    const char *s = *p;
    size_t n = 0;
    while (*s == ' ') s++;
    if (*s == '\0') return 0;
    char end = ' ';
    if (*s == '"') { end = '"'; s++; }
    while (*s && *s != end) { if (n + 1 < size) out[n++] = *s; s++; }
    if (*s == '"') s++;
    out[n] = '\0';
    *p = s;
    return 1;
}

static struct alias *find(const char *name)
{
    for (int i = 0; i < alias_count; i++)
        if (strcmp(aliases[i].name, name) == 0) return &aliases[i];
    return NULL;
}

static void remove_alias(struct alias *a)
{
    *a = aliases[--alias_count];
}

static int open_file(const char *path, const char *name)
{
    char file[1024];
    size_t i;
    for (i = 0; path[i] && i + 1 < sizeof file; i++) file[i] = path[i] == '\\' ? '/' : path[i];
    file[i] = '\0';
    if (access(file, R_OK) != 0 || alias_count == MAX_ALIAS || find(name)) return 275;
    snprintf(aliases[alias_count].name, sizeof aliases[0].name, "%s", name);
    aliases[alias_count++].playing = 0;
    return 0;
}

int mciSendString(const char *command, char *buffer, int size, void *callback)
{
    const char *p = command;
    char verb[32], name[256], word[1024];
    (void)callback;
    if (!next_word(&p, verb, sizeof verb) || !next_word(&p, word, sizeof word)) return 1;

    if (strcasecmp(verb, "open") == 0) {
        char path[1024];
        snprintf(path, sizeof path, "%s", word);
        snprintf(name, sizeof name, "%s", path);
        while (next_word(&p, word, sizeof word))
            if (strcasecmp(word, "alias") == 0 && next_word(&p, word, sizeof word))
                snprintf(name, sizeof name, "%s", word);
        int rc = open_file(path, name);
        fprintf(stderr, "mci: open %s as %s%s\n", path, name, rc ? " failed" : "");
        return rc;
    }
    if (strcasecmp(verb, "close") == 0 && strcasecmp(word, "all") == 0) {
        fprintf(stderr, "mci: close all\n");
        alias_count = 0;
        return 0;
    }

    struct alias *a = find(word);
    if (a == NULL) return 263;
    if (strcasecmp(verb, "play") == 0) {
        a->playing = 1;
        fprintf(stderr, "mci: play %s\n", a->name);
    } else if (strcasecmp(verb, "stop") == 0) {
        a->playing = 0;
        fprintf(stderr, "mci: stop %s\n", a->name);
    } else if (strcasecmp(verb, "close") == 0) {
        fprintf(stderr, "mci: close %s\n", a->name);
        remove_alias(a);
    } else if (strcasecmp(verb, "seek") == 0 || strcasecmp(verb, "setaudio") == 0) {
        /* "seek ... to start" and "setaudio ... volume to N": no sound to move or turn down. */
    } else if (strcasecmp(verb, "status") == 0) {
        if (!next_word(&p, word, sizeof word) || strcasecmp(word, "mode") != 0) return 1;
        if (buffer != NULL && size > 0) snprintf(buffer, size, "%s", a->playing ? "playing" : "stopped");
    } else {
        return 1;
    }
    return 0;
}
