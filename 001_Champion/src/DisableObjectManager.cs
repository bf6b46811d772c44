using System.Collections.Generic;
using DG.Tweening;
using TelteRex.LitJson;
using UnityEngine;

/// <summary>
/// 원하는 타이밍에 게임이 자신이 원하는 오브젝트를 꺼두게 해주는 매니저 입니다.
/// </summary>
public class DisableObjectManager : MonoSingleton<DisableObjectManager> {
    private Dictionary<string, bool> objectActivationList = new Dictionary<string, bool>();
    
    /// <summary>
    /// 실제 로컬의 상태와 연동 시켜 줍니다.
    /// </summary>
    /// <param name="ack"></param>
    public void Init(TelteRex.LitJson.JsonData ack)
    {
        SetKey(ack, KEY.GYM_ON);
        SetKey(ack, KEY.KOUT_ON);
    }

    private void SetKey(TelteRex.LitJson.JsonData ack, string key)
    {
        if (!ack.ContainsKey(key))
        {
            //서버에서 없는 키가 올 수 있기 때문에 패스 합니다.
            return;
        }
        
        objectActivationList[key] = (bool) ack[key];
    }

    public override void OnReset()
    {
        
    }

    /// <summary>
    /// key에 해당하는 on off 값을 보냅니다.
    /// 없는 key일 경우 true 를 보냅니다.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool IsKeyActive(string key)
    {
        // Unknown keys default to on, so a feature is off only when the server sends false for it.
        var isActive = true;
        if (objectActivationList.ContainsKey(key))
        {
            isActive = objectActivationList[key];
        }

        return isActive;
    }
}
