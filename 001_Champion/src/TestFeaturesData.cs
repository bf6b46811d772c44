/*
 * MonoBehaviour that only holds inspector-set test values: animation lists, loop flag, glove level
 * and option IDs, gacha and sales indices, and repeat counters.
 */
using UnityEngine;
/// <summary>
/// Test features(monobehaviourを継承するように変更)
/// </summary>
[System.Serializable]
public class TestFeaturesData : MonoBehaviour
{
    public string[] playerAnimationList;
    public string[] enemyAnimationList;
    public bool isAnimationLoop;
    public int gloveLevel;
    public string gloveOptionIDList;
    public int gachaIDX;
    public int salesIDX;
    public int repeatCount;
    public int currentTestCount;


}
