/*
 * Holds shared recognition settings: Dev_pid goes to the speech service and GoogleTrans to
 * translation.
 */
namespace DRABEVIK.Param
{
    /// <summary>
    /// 识别语言，初始为主界面预选的普通话
    /// </summary>
    public static class InitialLanguage
    {
        public static string Dev_pid = "1537";
        public static string RegnitionLanguage;
        public static string GoogleTrans = "zh";
    }
}
