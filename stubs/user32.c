/* Stands in for Windows' user32 so that Test runs under Mono: the pointer is $POINTER ("x,y"),
   Shift is down where $SHIFT is set, and the windows are those of the file $DESKTOP. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { int x, y; } POINT;
static char L[100][256];
static int n = -1;

/* Window h is line h, Kind|left|top|width|height|text; its items are the tabbed lines after it */
static char *win(intptr_t h) {
	FILE *f;
	if (n < 0 && (f = fopen(getenv("DESKTOP"), "r"))) {
		for (n = 0; n < 100 && fgets(L[n], 256, f); n++) L[n][strcspn(L[n], "\r\n")] = 0;
		fclose(f);
	}
	return h > 0 && h <= n && L[h - 1][0] != '\t' ? L[h - 1] : 0;
}
static int count(intptr_t h) {
	int c = 0;
	while (h + c < n && L[h + c][0] == '\t') c++;
	return c;
}
static int is(char *w, char *k) {
	return !strncmp(w, k, strlen(k)) && w[strlen(k)] == '|';
}
/* Field i of s, fields parted by '|' */
static char *field(char *s, int i) {
	while (s && i-- > 0) if ((s = strchr(s, '|'))) s++;
	return s;
}
/* Widens s up to '|' or its end into d */
static int put(char *s, uint16_t *d) {
	int i = 0;
	for (; s[i] && s[i] != '|'; i++) d[i] = s[i];
	d[i] = 0;
	return i;
}
int GetCursorPos(POINT *p) {
	p->x = p->y = 0;
	return getenv("POINTER") && sscanf(getenv("POINTER"), "%d,%d", &p->x, &p->y) == 2;
}
short GetAsyncKeyState(int vk) {
	char *s = getenv("SHIFT");
	return vk == 0x10 && s && *s ? (short)0x8000 : 0;
}
int GetWindowRect(intptr_t h, int *r) {
	char *w = win(h);
	if (!w) return 0;
	r[0] = atoi(field(w, 1));
	r[1] = atoi(field(w, 2));
	r[2] = r[0] + atoi(field(w, 3));
	r[3] = r[1] + atoi(field(w, 4));
	return 1;
}
intptr_t WindowFromPoint(POINT p) {
	int r[4], h, last = 0;
	win(0);
	for (h = 1; h <= n; h++)
		if (GetWindowRect(h, r) && p.x >= r[0] && p.x < r[2] && p.y >= r[1] && p.y < r[3]) last = h;
	return last;
}
intptr_t SendMessageW(intptr_t h, int m, intptr_t wp, intptr_t lp) {
	char *w = win(h), *s;
	int c = count(h);
	if (!w) return 0;
	if (m == 0x0D) return put(field(w, 5), (uint16_t *)lp);
	if ((is(w, "ComboBox") && m == 0x146) || (is(w, "ListBox") && m == 0x18B) || (is(w, "Tab") && m == 0x1304)) return c;
	/* a ListView's first item is its header */
	if (is(w, "ListView") && m == 0x1004) return c - 1;
	if (is(w, "ListView") && m == 0x105F && (s = field(L[h] + 1, wp))) return put(s, *(uint16_t **)(lp + 16)) >= 0;
	if (is(w, "ListView") && m == 0x1073 && (s = field(L[h + 1 + wp] + 1, *(int *)(lp + 8)))) return put(s, *(uint16_t **)(lp + 24));
	if (wp < 0 || wp >= c) return 0;
	if ((is(w, "ComboBox") && m == 0x148) || (is(w, "ListBox") && m == 0x189)) return put(L[h + wp] + 1, (uint16_t *)lp);
	if (is(w, "Tab") && m == 0x133C) return put(L[h + wp] + 1, *(uint16_t **)(lp + 16)) >= 0;
	return 0;
}
