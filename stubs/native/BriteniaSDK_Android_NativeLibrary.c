/* Stand-in for the ad network's native library, not the library itself: it serves no ads. An ad is
 * loaded for any non-empty placement ID and, when shown, is taken as watched to its end. It calls back
 * on the calling thread; the SDK queues its events onto the game thread either way. */
#include <stddef.h>

typedef void (*callback_t)(void);
typedef void (*ad_complete_t)(unsigned char result);

static callback_t on_init_success, on_ad_ready, on_ad_error;
static ad_complete_t on_ad_complete;
static int ad_loaded;

void BriteniaSDK_RegisterCallbacks(callback_t init_success, callback_t ad_ready, ad_complete_t ad_complete, callback_t ad_error)
{
    on_init_success = init_success;
    on_ad_ready = ad_ready;
    on_ad_complete = ad_complete;
    on_ad_error = ad_error;
}

void BriteniaSDK_Init(const char *application_id)
{
    if (application_id != NULL && application_id[0] != '\0')
        on_init_success();
}

void BriteniaSDK_LoadAd(const char *placement_id)
{
    if (placement_id != NULL && placement_id[0] != '\0')
    {
        ad_loaded = 1;
        on_ad_ready();
    }
    else
        on_ad_error();
}

void BriteniaSDK_StartAd(int is_stereo)
{
    on_ad_complete(ad_loaded ? 1 : 0);
    ad_loaded = 0;
}
