// Stand-in for the Android platform: namespaces src imports but calls nothing from (one type each, so they exist).
namespace Android.Accounts { public class AccountManager : Java.Lang.Object { } }
namespace Android.App.Admin { public class DevicePolicyManager : Java.Lang.Object { } }
namespace Android.Database { public interface ICursor : Android.Runtime.IJavaObject { } }
namespace Android.Hardware { public class SensorManager : Java.Lang.Object { } }
namespace Android.Hardware.Display { public class DisplayManager : Java.Lang.Object { } }
namespace Android.InputMethodServices { public class Keyboard : Java.Lang.Object { } }
namespace Android.Preferences { public class PreferenceManager : Java.Lang.Object { } }
namespace Android.Provider { public class MediaStore : Java.Lang.Object { } }
namespace Android.Speech { public class RecognizerIntent : Java.Lang.Object { } }
namespace Android.Telephony { public class TelephonyManager : Java.Lang.Object { } }
