// Stand-in for the AnySDK wrapper (AnySDKInit): the channel's sign-in service is not rebuilt, so its calls do nothing.
public static class AnySDKInit
{
    public static void ShowToolBar() { }

    public static void UserLogout() { }
}
