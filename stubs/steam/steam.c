/* Stand-in for the Steam client for this project: built as steam.exe in a folder that stands for
 * a Steam install, it appends the arguments it was started with, as one line, to steam.log beside
 * itself, then waits until it is ended. */
#include <stdio.h>
#include <unistd.h>
#include <limits.h>
#include <string.h>

int main(int argc, char **argv)
{
	char path[PATH_MAX];
	ssize_t n = readlink("/proc/self/exe", path, sizeof(path) - 16);
	if (n < 0)
		return 1;
	path[n] = 0;
	strcpy(strrchr(path, '/') + 1, "steam.log");

	FILE *log = fopen(path, "a");
	if (!log)
		return 1;
	for (int i = 1; i < argc; i++)
		fprintf(log, i > 1 ? " %s" : "%s", argv[i]);
	fputc('\n', log);
	fclose(log);

	pause();
	return 0;
}
