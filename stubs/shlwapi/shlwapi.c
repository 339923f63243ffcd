/* Stands in for Windows' Shlwapi.dll: there are no file associations here. */
unsigned int AssocQueryString(int f, int s, const void *a, const void *x, void *o, unsigned int *n) { return 0x80070483u; }
unsigned int AssocQueryStringA(int f, int s, const void *a, const void *x, void *o, unsigned int *n) { return 0x80070483u; }
unsigned int AssocQueryStringW(int f, int s, const void *a, const void *x, void *o, unsigned int *n) { return 0x80070483u; }
