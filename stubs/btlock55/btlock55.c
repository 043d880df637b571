/*
 * Stand-in for the card encoder's btlock55.dll (a device that can't be had here), built into
 * libbtlock55.so beside the program. Only the functions the code calls. The card on port N is the
 * file COM<N>.card in the current folder, holding what was last written to it, a "name=value"
 * line a field. Return codes are those BT55DoorLock.ShowReturnInfoDlg lists.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

static FILE *open_card(unsigned char port, const char *mode)
{
    char path[32];
    snprintf(path, sizeof path, "COM%d.card", port);
    return fopen(path, mode);
}

/* Reads the card's next line, "name=value", into value; 0 when the line is not of that name. */
static int read_field(FILE *card, const char *name, char *value, size_t size)
{
    char line[256];
    size_t len = strlen(name);
    if (!fgets(line, sizeof line, card) || strncmp(line, name, len) != 0 || line[len] != '=')
        return 0;
    line[strcspn(line, "\n")] = '\0';
    snprintf(value, size, "%s", line + len + 1);
    return 1;
}

int SerialNo_FromNow(void)
{
    return (int)time(NULL);
}

int Write_Guest_Card(unsigned char port, const char *hotelId, const char *hotelPwd, int cardNo, int guestSN,
                     int guestIdx, const char *doorID, const char *suitDoor, const char *pubDoor,
                     const char *beginTime, const char *endTime)
{
    FILE *card = open_card(port, "w");
    int written;
    if (!card)
        return 1;
    written = fprintf(card, "hotelId=%s\nhotelPwd=%s\ncardNo=%d\nguestSN=%d\nguestIdx=%d\ndoorID=%s\n"
                      "suitDoor=%s\npubDoor=%s\nbeginTime=%s\nendTime=%s\n", hotelId, hotelPwd, cardNo,
                      guestSN, guestIdx, doorID, suitDoor, pubDoor, beginTime, endTime);
    if (fclose(card) != 0 || written < 0)
        return 6;
    return 0;
}

/* The card's room, doors and times go into the caller's buffers, each cut to its field's size. */
int Read_Guest_Card(unsigned char port, const char *hotelId, const char *hotelPwd, int *cardNo, int *guestSN,
                    int *guestIdx, char *doorID, char *suitDoor, char *pubDoor, char *beginTime, char *endTime)
{
    char id[256], pwd[256], no[32], sn[32], idx[32];
    FILE *card = open_card(port, "r");
    int read;
    if (!card)
        return 2;
    read = read_field(card, "hotelId", id, sizeof id) && read_field(card, "hotelPwd", pwd, sizeof pwd)
        && read_field(card, "cardNo", no, sizeof no) && read_field(card, "guestSN", sn, sizeof sn)
        && read_field(card, "guestIdx", idx, sizeof idx) && read_field(card, "doorID", doorID, 13)
        && read_field(card, "suitDoor", suitDoor, 13) && read_field(card, "pubDoor", pubDoor, 9)
        && read_field(card, "beginTime", beginTime, 15) && read_field(card, "endTime", endTime, 15);
    fclose(card);
    if (!read)
        return 4;
    if (strcmp(id, hotelId) != 0 || strcmp(pwd, hotelPwd) != 0)
        return 5;
    *cardNo = atoi(no);
    *guestSN = atoi(sn);
    *guestIdx = atoi(idx);
    return 0;
}
