namespace StateManager.Interface.Model
{
    /// <summary>
    /// 메뉴 정보
    /// </summary>
    public class MenuInfo
    {
        /// <summary>
        /// 키
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 동기화 정보
        /// </summary>
        public SyncInfo SyncInfo { get; set; }

    }
}
