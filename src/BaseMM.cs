/*
 * Holds the single shared loader, loading-screen and quality controllers, all exposed to Lua.
 */
using SLua;

[CustomLuaClass]
public static class BaseMM
{
    public static BaseLoaderControl base_loader = new BaseLoaderControl();
    public static BigLoadingControl big_loading = new BigLoadingControl();
    public static QualityControl quality = new QualityControl();
}
