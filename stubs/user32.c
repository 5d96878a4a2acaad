/*
 * Stand-in for Windows' user32.dll under Mono: only SendMessageW, which CookiesSettingsView
 * calls to set a text box's cue banner. No window system here knows that message, so the call
 * does nothing and returns 0, as Windows does for a message that a control ignores.
 */
#include <stdint.h>

intptr_t SendMessageW(void *window, int message, intptr_t parameter, const void *text)
{
    (void)window; (void)message; (void)parameter; (void)text;
    return 0;
}

intptr_t SendMessage(void *window, int message, intptr_t parameter, const void *text)
{
    return SendMessageW(window, message, parameter, text);
}
