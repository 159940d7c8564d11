namespace DRABEVIK.Param
{
    /// <summary>
    /// 语音识别：PostFile 逐段识别用
    /// </summary>
    public static class STT
    {
        /// <summary>
        /// 识别 BaiduParam.APIRecord 处的一段；请求失败时为 Unknownerror2 的文本
        /// </summary>
        public static string GetStrText()
        {
            return SttCN.ToText(SttCN.Recognize(BaiduParam.APIRecord, InitialLanguage.Dev_pid), "Unknownerror2");
        }
    }
}
