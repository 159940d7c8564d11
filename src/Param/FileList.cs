/*
 * Holds one row of a file list as three text properties that callers fill in.
 */
namespace DRABEVIK.Param
{
    /// <summary>
    /// 文件列表的一行
    /// </summary>
    public class FileList
    {
        public string FileName { get; set; }
        public string dateStr { get; set; }
        public string RecordTime { get; set; }
    }
}
