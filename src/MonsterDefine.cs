/// <summary>
/// Enumerates monster states and kinds, both numbered from 1; each trailing Count is one past the
/// last real value.
/// </summary>
public enum MonsterStatus
{
    Init = 1,
    Respawn = 2,
    ComeOut = 3,
    Escape = 4,
    Destroy = 5,
    Count = 6,
}

public enum MonsterType
{
    MoleBoSi = 1,
    MoleDaiMeng = 2,
    MoleFeiXing = 3,
    MoleXingYi = 4,
    MoleKuangGong = 5,
    MoleKing = 6,
    Spider = 7,
    Fly = 8,
    FlyGoblin = 9,
    Count = 10,
}
