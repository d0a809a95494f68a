namespace StateManager.Interface.Model
{
    /// <summary>
    /// 동기화 정보
    /// </summary>
    public class SyncInfo
    {
        /// <summary>
        /// 활성화 여부
        /// </summary>
        public bool? Enabled { get; set; }
        /// <summary>
        /// 선택 여부
        /// </summary>
        public bool? Selected { get; set; }
    }
}
