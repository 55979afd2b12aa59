// The build's settings: an Android build of app "game" (id com.spark.game), channel "kl", language and
// area "cn", version 1.0.0.
public static class BuilderConfig
{
    public static string lang_id = "cn";
    public static string area_id = "cn";
    public static string ly_name = "kl";
    public static string ly_name_id = "kl-1";
    public static string local_version = "1.0.0";
    public static string os_name = "android";
    public static bool is_android = true;
    public static string app_name = "game";
    public static string app_id_prefix = "com.spark.";
    public static string app_ext = ".apk";

    // "com.spark.game"
    public static string GetAppId()
    {
        return app_id_prefix + app_name;
    }

    // "1.0.0-kl"
    public static string GetVersionAndLianYun()
    {
        return local_version + "-" + ly_name;
    }

    // The installer of a version: "game-kl-1.2.0.apk"
    public static string GetAppBinName(string version)
    {
        return app_name + "-" + ly_name + "-" + version + app_ext;
    }

    // The language's file name: "local_lang" for "cn", else "local_lang--l<lang>", e.g. "local_lang--len".
    public static string GetFnameWithLang(string fname)
    {
        return lang_id == "cn" ? fname : fname + "--l" + lang_id;
    }
}
