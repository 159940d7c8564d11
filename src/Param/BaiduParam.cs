namespace DRABEVIK.Param
{
    /// <summary>
    /// 语音识别参数
    /// </summary>
    public class BaiduParam
    {
        //语音服务的访问令牌
        public static string APIAccessToken;
        //PostFile 当前要识别的音频片段路径
        public static string APIRecord;
    }
}
