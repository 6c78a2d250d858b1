/*
 * Shared fixed UI positions: an offset for the enemy-info background and the origin.
 */
using UnityEngine;

public static class GlobalConfig
{
    public static readonly Vector3 posV2_EnemyInfo_BG = new Vector3(540f, 0f, 0f);
    public static readonly Vector3 posV2_Init = Vector3.zero;
}
