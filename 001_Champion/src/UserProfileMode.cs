/*
 * Empty game mode bound to GameType.ProfileMode, marked obsolete.
 */
using Evdebex.Xml;
using System;

[Obsolete("딱히 사용할 필요는 없습니다.")]
public class UserProfileMode : GameMode
{
    public UserProfileMode() : base(GameType.ProfileMode)
    {

    }
}
