using StateManager.Interface.Model;
using System;

namespace StateManager.Interface
{
    /// <summary>
    /// Button State 관리 인터페이스
    /// </summary>
    public interface IButtonState
    {
        /// <summary>
        /// state 변경
        /// </summary>
        event Action<MenuInfo> StateChanged;

        /// <summary>
        /// 버튼 정보 등록
        /// </summary>
        /// <param name="button">버튼 정보</param>
        void Register(MenuInfo button);

        /// <summary>
        /// 버튼 정보 리스트 등록
        /// </summary>
        /// <param name="buttons">버튼 정보</param>
        void Register(MenuInfo[] buttons);

        /// <summary>
        /// 그룹 버튼 제어 기능 추가
        /// </summary>
        /// <param name="key">이벤트 유발 키</param>
        /// <param name="repelButtonKeys">밀어낼 버튼 키 리스트</param>
        void RegisterRepelGroup(string key, string[] repelButtonKeys);

        /// <summary>
        /// state 변경
        /// </summary>
        /// <param name="button">변경 정보</param>
        void ChangeState(MenuInfo button);

        /// <summary>
        /// state, Event를 발생를 발생  않고 변경만
        /// </summary>
        void SyncState(MenuInfo button);

        /// <summary>
        /// state 변경
        /// </summary>
        /// <param name="buttons">변경 정보</param>
        void ChangeState(MenuInfo[] buttons);



    }
}
