using com.torvinex.wolf.push;
using UnityEngine;

/// <summary>
///   Bridge between Unity and Native (Objective C or Java) device APIs.
/// </summary>
public static class PushNotificationUtils {
  /// <summary>
  /// Set from outside this class; while it is null every call here is a no-op and the "can
  /// remember" check reports true.
  /// </summary>
  public static IPlatformPushNotification Instance;


  public static void RegisterForRemoteNotification() {
    if (Instance != null) {
      Instance.RegisterForRemoteNotification();
    }
  }

  /// <summary>
  ///   Ask user if they want to change notifications as appropriate (dependent on platform etc)
  /// </summary>
  public static void MaybeFirstTimeAskForPushNotification() {
    if (Instance != null) {
      Instance.MaybeFirstTimeAskForPushNotification();
    }
  }

  public static void NewDeviceAskForPushNotification() {
    if (Instance != null) {
      Instance.NewDeviceAskForPushNotification();
    }
  }

  public static void FirstTimeAskForPushNotification() {
    if (Instance != null) {
      Instance.FirstTimeAskForPushNotification();
    }
  }

  public static bool CanRememberThatWeRegisteredForPushOnThisDevice() {
    // With no platform bridge this returns true, so callers treat registration as remembered and
    // do not ask again.
    return Instance == null || Instance.CanRememberThatWeRegisteredForPushOnThisDevice();
  }
}
