/*
 * Stand-in for the vendor's native RD core (RDCore.dll, loaded by Mono as libRDCore.so), with
 * the scanner and the management server behind it. It is not the vendor's code: it exports the
 * ten calls that Helper declares and builds every answer from its data file (RD_CORE_DATA, or
 * rdcore.ini beside this library) and from the calls made.
 *
 * Data file, key=value lines: serial, dpId, rdsId, rdsVer, mi, mc, dc (the device), capture_errCode
 * (the capture's Resp errCode), attach and detach (their return codes, 0 when absent), and
 * "step=RC NEXT_ACTION" lines: the management server's script, one step for each call of Init,
 * Key_Rotation, Software_Update, uidai_cert_update and uidai_cert_force_update, in order. When
 * it is used up, each of them returns 0 and NO_ACTION_NECESSARY. Initialize_process reads the
 * file anew and starts the script over.
 *
 * Start_RDservice serves the RD web service on 127.0.0.1, at the first free port of 11100-11120.
 */
#define _GNU_SOURCE
#include <arpa/inet.h>
#include <dlfcn.h>
#include <libgen.h>
#include <netinet/in.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define MAX_STEPS 64
#define ACTION_LEN 64

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int loaded, attached, listening = -1;
static char serial[128], dpId[128], rdsId[128], rdsVer[128], mi[128], mc[4096], dc[128];
static int capture_err, attach_rc, detach_rc;
static int steps, step_pos, step_rc[MAX_STEPS];
static char step_action[MAX_STEPS][ACTION_LEN];
static char last_status[256] = "No call made";

static void set_value(char *field, size_t size, const char *value)
{
    snprintf(field, size, "%s", value);
}

static char *trim(char *text)
{
    char *end;
    while (*text == ' ' || *text == '\t')
        text++;
    end = text + strlen(text);
    while (end > text && strchr(" \t\r\n", end[-1]))
        *--end = '\0';
    return text;
}

/* Reads the data file and starts the script over. Called with the lock held. */
static void load_data(void)
{
    char path[4096], line[4352];
    const char *env = getenv("RD_CORE_DATA");
    Dl_info self;
    FILE *file;

    if (env && *env) {
        set_value(path, sizeof path, env);
    } else {
        char library[4096] = ".";
        if (dladdr((void *)load_data, &self) && self.dli_fname)
            set_value(library, sizeof library, self.dli_fname);
        snprintf(path, sizeof path, "%s/rdcore.ini", dirname(library));
    }

    serial[0] = dpId[0] = rdsId[0] = rdsVer[0] = mi[0] = mc[0] = dc[0] = '\0';
    capture_err = attach_rc = detach_rc = steps = step_pos = 0;
    loaded = 1;
    file = fopen(path, "r");
    if (!file)
        return;
    while (fgets(line, sizeof line, file)) {
        char *key = trim(line), *value = strchr(key, '=');
        if (*key == '#' || !value)
            continue;
        *value++ = '\0';
        key = trim(key);
        value = trim(value);
        if (!strcmp(key, "serial")) set_value(serial, sizeof serial, value);
        else if (!strcmp(key, "dpId")) set_value(dpId, sizeof dpId, value);
        else if (!strcmp(key, "rdsId")) set_value(rdsId, sizeof rdsId, value);
        else if (!strcmp(key, "rdsVer")) set_value(rdsVer, sizeof rdsVer, value);
        else if (!strcmp(key, "mi")) set_value(mi, sizeof mi, value);
        else if (!strcmp(key, "mc")) set_value(mc, sizeof mc, value);
        else if (!strcmp(key, "dc")) set_value(dc, sizeof dc, value);
        else if (!strcmp(key, "capture_errCode")) capture_err = atoi(value);
        else if (!strcmp(key, "attach")) attach_rc = atoi(value);
        else if (!strcmp(key, "detach")) detach_rc = atoi(value);
        else if (!strcmp(key, "step") && steps < MAX_STEPS &&
                 sscanf(value, "%d %63s", &step_rc[steps], step_action[steps]) == 2)
            steps++;
    }
    fclose(file);
}

static void ensure_loaded(void)
{
    if (!loaded)
        load_data();
}

static void record(const char *call, int rc, const char *action)
{
    snprintf(last_status, sizeof last_status, "%s returned %d%s%s", call, rc,
             *action ? ", next action " : "", action);
}

/* Takes the script's next step: its return code, and its next action into the caller's buffer. */
static int next_step(const char *call, char *next_action)
{
    int rc = 0;
    const char *action = "NO_ACTION_NECESSARY";

    pthread_mutex_lock(&lock);
    ensure_loaded();
    if (step_pos < steps) {
        rc = step_rc[step_pos];
        action = step_action[step_pos];
        step_pos++;
    }
    strcpy(next_action, action);
    record(call, rc, action);
    pthread_mutex_unlock(&lock);
    return rc;
}

int Init(char *next_action)
{
    return next_step("Init", next_action);
}

int Initialize_process(const char *device_name)
{
    pthread_mutex_lock(&lock);
    load_data();
    attached = 1;
    (void)device_name;
    record("Initialize_process", 0, "");
    pthread_mutex_unlock(&lock);
    return 0;
}

static int set_attached(const char *call, int state)
{
    int rc;
    pthread_mutex_lock(&lock);
    ensure_loaded();
    attached = state;
    rc = state ? attach_rc : detach_rc;
    record(call, rc, "");
    pthread_mutex_unlock(&lock);
    return rc;
}

int attach_device(void)
{
    return set_attached("attach_device", 1);
}

int detach_device(void)
{
    return set_attached("detach_device", 0);
}

/* A rotation that succeeds writes the key store in the working directory, as the real one does. */
int Key_Rotation(char *next_action, char *pubkey_path)
{
    int rc = next_step("Key_Rotation", next_action);
    pubkey_path[0] = '\0';
    if (rc == 0) {
        FILE *file = fopen("last_acces_time_file", "w");
        if (file) {
            fprintf(file, "%ld\n", (long)time(NULL));
            fclose(file);
        }
        mkdir("keystore", 0755);
        file = fopen("keystore/enc_private_key", "w");
        if (file) {
            fprintf(file, "%s %ld\n", serial, (long)time(NULL));
            fclose(file);
        }
    }
    return rc;
}

int Software_Update(char *next_action)
{
    return next_step("Software_Update", next_action);
}

int uidai_cert_update(char *next_action)
{
    return next_step("uidai_cert_update", next_action);
}

int uidai_cert_force_update(char *next_action)
{
    return next_step("uidai_cert_force_update", next_action);
}

int Get_Last_RDservice_Status(char *status)
{
    pthread_mutex_lock(&lock);
    strcpy(status, last_status);
    pthread_mutex_unlock(&lock);
    return 0;
}

static void reply(int client, const char *status, const char *body)
{
    char head[256];
    int length = snprintf(head, sizeof head,
        "HTTP/1.1 %s\r\nContent-Type: text/xml\r\nContent-Length: %zu\r\nConnection: close\r\n\r\n",
        status, strlen(body));
    send(client, head, length, MSG_NOSIGNAL);
    send(client, body, strlen(body), MSG_NOSIGNAL);
}

/* Answers one request: OPTIONS, RDSERVICE, DEVICEINFO at /rd/info, CAPTURE at /rd/capture. */
static void serve(int client)
{
    char request[16384], method[32] = "", path[256] = "", *end, *length_header;
    char body[8192];
    size_t got = 0, need;
    ssize_t n;

    while (got < sizeof request - 1 && (n = recv(client, request + got, sizeof request - 1 - got, 0)) > 0) {
        got += n;
        request[got] = '\0';
        if ((end = strstr(request, "\r\n\r\n"))) {
            length_header = strcasestr(request, "\r\nContent-Length:");
            need = (end - request) + 4 + (length_header && length_header < end ? strtoul(length_header + 17, NULL, 10) : 0);
            if (got >= need)
                break;
        }
    }
    request[got] = '\0';
    sscanf(request, "%31s %255s", method, path);

    pthread_mutex_lock(&lock);
    ensure_loaded();
    if (!strcmp(method, "OPTIONS")) {
        body[0] = '\0';
    } else if (!strcmp(method, "RDSERVICE")) {
        snprintf(body, sizeof body,
            "<RDService status=\"%s\" info=\"RD service for %s\">"
            "<Interface id=\"CAPTURE\" path=\"/rd/capture\"/>"
            "<Interface id=\"DEVICEINFO\" path=\"/rd/info\"/></RDService>",
            attached ? "READY" : "NOTREADY", mi);
    } else if (!strcmp(method, "DEVICEINFO") && !strcmp(path, "/rd/info")) {
        snprintf(body, sizeof body,
            "<DeviceInfo dpId=\"%s\" rdsId=\"%s\" rdsVer=\"%s\" mi=\"%s\" mc=\"%s\" dc=\"%s\">"
            "<additional_info><Param name=\"srno\" value=\"%s\"/></additional_info></DeviceInfo>",
            dpId, rdsId, rdsVer, mi, mc, dc, serial);
    } else if (!strcmp(method, "CAPTURE") && !strcmp(path, "/rd/capture")) {
        snprintf(body, sizeof body,
            "<PidData><Resp errCode=\"%d\" errInfo=\"%s\" fCount=\"1\" fType=\"0\"/>"
            "<DeviceInfo dpId=\"%s\" rdsId=\"%s\" rdsVer=\"%s\" mi=\"%s\" dc=\"%s\"/></PidData>",
            capture_err, capture_err ? "Capture failed" : "Capture success", dpId, rdsId, rdsVer, mi, dc);
    } else {
        pthread_mutex_unlock(&lock);
        reply(client, "404 Not Found", "");
        return;
    }
    pthread_mutex_unlock(&lock);
    reply(client, "200 OK", body);
}

static void *accept_loop(void *unused)
{
    (void)unused;
    for (;;) {
        int client = accept(listening, NULL, NULL);
        if (client < 0)
            continue;
        serve(client);
        close(client);
    }
    return NULL;
}

int Start_RDservice(void)
{
    int port, rc = -1;
    pthread_t thread;

    pthread_mutex_lock(&lock);
    ensure_loaded();
    if (listening >= 0)
        rc = 0;
    for (port = 11100; rc != 0 && port <= 11120; port++) {
        struct sockaddr_in address = { .sin_family = AF_INET, .sin_port = htons(port) };
        int one = 1, fd = socket(AF_INET, SOCK_STREAM, 0);
        address.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
        setsockopt(fd, SOL_SOCKET, SO_REUSEADDR, &one, sizeof one);
        if (bind(fd, (struct sockaddr *)&address, sizeof address) == 0 && listen(fd, 16) == 0) {
            listening = fd;
            if (pthread_create(&thread, NULL, accept_loop, NULL) == 0) {
                pthread_detach(thread);
                rc = 0;
            }
        } else {
            close(fd);
        }
    }
    record("Start_RDservice", rc, "");
    pthread_mutex_unlock(&lock);
    return rc;
}
