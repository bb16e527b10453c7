// Namespaces that the app only imports; a namespace exists here only through a type, so each has one.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo ("AndroidHost")]

namespace Android.Content.PM { public class PackageManager : Java.Lang.Object { } }
namespace Android.Content.Res { public class Resources : Java.Lang.Object { } }
namespace Android.Text.Style { public class StyleSpan : Java.Lang.Object { } }
namespace Android.Media { public class MediaPlayer : Java.Lang.Object { } }
namespace Android.Net { public class Uri : Java.Lang.Object { } }
namespace Android.Provider { public static class Settings { } }
namespace Android.Util { public static class Log { } }
namespace Android.Views.InputMethods { public class InputMethodManager : Java.Lang.Object { } }
namespace Android.Graphics.Drawables { public class Drawable : Java.Lang.Object { } }
namespace Android.Print { public class PrintManager : Java.Lang.Object { } }
namespace Android.Preferences { public static class PreferenceManager { } }
namespace Android.Bluetooth.LE { public class ScanResult : Java.Lang.Object { } }
namespace Android.NFC.Tech { public class MifareClassic : Java.Lang.Object { } }
namespace Java.Text { public class SimpleDateFormat : Java.Lang.Object { } }
namespace Java.Util { public class UUID : Java.Lang.Object { } }
