/*
 * Declares the calls for asking for, registering for and remembering push-notification permission
 * on a device; implementations supply the platform behavior.
 */
namespace com.torvinex.wolf.push {
    public interface IPlatformPushNotification {
        void MaybeFirstTimeAskForPushNotification();
        void FirstTimeAskForPushNotification();
        void NewDeviceAskForPushNotification();
        void RegisterForRemoteNotification();
        bool CanRememberThatWeRegisteredForPushOnThisDevice();
    }
}
