/* Stand-in for the Windows host's kernel32: the functions the DTM imports, for Mono on Linux. */
#include <stdlib.h>
#include <string.h>

#define GEOCLASS_NATION 16
#define GEOID_NOT_AVAILABLE (-1)

/* Nations by the territory code of a locale, as Windows numbers them. */
static const struct { const char *territory; int geoId; } nations[] = {
    { "CN", 45 }, { "DE", 94 }, { "FR", 84 }, { "GB", 242 }, { "JP", 122 }, { "US", 244 },
};

/*
 * The nation of the user's locale: the territory of LC_ALL, else of LANG ("ja_JP.UTF-8" gives
 * JP); GEOID_NOT_AVAILABLE for another class, a locale without territory or an unknown nation.
 */
int GetUserGeoID(int geoClass)
{
    const char *locale = getenv("LC_ALL");
    const char *territory;
    size_t i;

    if (locale == NULL || *locale == '\0')
        locale = getenv("LANG");
    if (geoClass != GEOCLASS_NATION || locale == NULL || (territory = strchr(locale, '_')) == NULL)
        return GEOID_NOT_AVAILABLE;
    territory++;
    for (i = 0; i < sizeof nations / sizeof nations[0]; i++)
        if (strncmp(territory, nations[i].territory, 2) == 0 && strchr("._@", territory[2]) != NULL)
            return nations[i].geoId;
    return GEOID_NOT_AVAILABLE;
}
