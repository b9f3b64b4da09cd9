using LordeLix.IGCommon_2_48;
using UnityEngine;

namespace LordeLix.JackpotJello
{
    /// <summary>
    /// ビッグウィンステージのイベント
    /// </summary>
    /// <typeparam name="T">定義クラスです。</typeparam>
    public delegate void Event_W_UpdateUI<T>(T param) 
        where T : JELL_W_Event_UpdateUI;
}
