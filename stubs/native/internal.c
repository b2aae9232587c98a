/* Stand-in for the game's iOS natives behind [DllImport("__Internal")]: it prints what would be
   shown. The answer comes back as the host's message "iPhoneUtilities DidDismissWithButtonIndex N". */
#include <stdio.h>

void ext_ShowAlert(int type)
{
	printf("iOS alert of type %d shown; answer with: send iPhoneUtilities DidDismissWithButtonIndex N\n", type);
	fflush(stdout);
}

void ext_LaunchGameCenter(void)
{
	printf("Game Center app launched\n");
	fflush(stdout);
}
