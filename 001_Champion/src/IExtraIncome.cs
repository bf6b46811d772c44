using UnityEngine;

/// <summary>One kind of extra income shown by the income reward popup (gold or clan): its data, rewards and wheel.</summary>
public interface IExtraIncome
{
    void Init(Intent it);
    void SetData(out UIGrid itemGrid);
    bool CheckRewardItem(UIExtraIncomeItem incomeItem);
    bool CheckEmpty();
    void OnIncomeResult();
    void OnIncomeScrolling(Vector3[] corners);
    void OnIncomeClick();
}
