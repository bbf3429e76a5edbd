/* Stand-in for Windows' kernel32 GetShortPathName under Mono on Linux: Mono maps kernel32.dll to its
   own process, which lacks it. Preloaded (LD_PRELOAD) by the README's start command and the tests,
   it answers 0 (no short name), so the launcher uses the long path. Not part of the AL-MARS package. */
unsigned int GetShortPathName(const void *path, void *result, unsigned int size) { return 0; }
unsigned int GetShortPathNameW(const void *path, void *result, unsigned int size) { return 0; }
