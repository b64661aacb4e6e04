/* Stand-in of the engine's native library (nativeengine): the LocalizationComponent entry points. */
#include <stdlib.h>
#include <string.h>

typedef struct {
	char deviceLanguage[64];
	char glueLanguage[16];
} LocalizationComponent;

/* The device language is the locale of the process (LANG, e.g. "fr_FR.UTF-8" -> "fr-FR"); none gives "". */
void *LocalizationComponent_Construct(void)
{
	LocalizationComponent *self = calloc(1, sizeof(LocalizationComponent));
	const char *lang = getenv("LANG");
	if (lang != NULL && strcmp(lang, "C") != 0 && strncmp(lang, "C.", 2) != 0 && strcmp(lang, "POSIX") != 0) {
		size_t i = 0;
		for (; lang[i] != '\0' && lang[i] != '.' && lang[i] != '@' && i < sizeof(self->deviceLanguage) - 1; i++) {
			self->deviceLanguage[i] = lang[i] == '_' ? '-' : lang[i];
		}
		self->deviceLanguage[i] = '\0';
	}
	return self;
}

void LocalizationComponent_Destruct(void *self)
{
	free(self);
}

const char *LocalizationComponent_GetDeviceLanguageName(void *self)
{
	return ((LocalizationComponent *)self)->deviceLanguage;
}

/* The language the native side (fonts, glyphs) uses from now on. */
void LocalizationComponent_SetGlueLanguage_private(void *self, const char *language)
{
	LocalizationComponent *component = self;
	strncpy(component->glueLanguage, language != NULL ? language : "", sizeof(component->glueLanguage) - 1);
	component->glueLanguage[sizeof(component->glueLanguage) - 1] = '\0';
}
